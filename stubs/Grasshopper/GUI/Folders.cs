// Stand-in for the host's folder locations: written for this project, not the host's code.
using System;
using System.IO;

namespace Grasshopper
{
    /// <summary>
    /// Folders below one root: the environment variable GH_STANDIN_ROOT when set, else the folder
    /// of the Grasshopper assembly. The root is read on every call, so tests can move it.
    /// </summary>
    public static class Folders
    {
        internal const string RootVariable = "GH_STANDIN_ROOT";

        /// <summary>Where the assembly was loaded from (a test runner's shadow copy holds no stitcher).</summary>
        internal static string AssemblyFolder
        {
            get { return Path.GetDirectoryName(new Uri(typeof(Folders).Assembly.CodeBase).LocalPath); }
        }

        internal static string Root
        {
            get
            {
                var root = Environment.GetEnvironmentVariable(RootVariable);
                return string.IsNullOrEmpty(root) ? AssemblyFolder : Path.GetFullPath(root);
            }
        }

        /// <summary>root/UserObjects/ (made on use), with a trailing separator.</summary>
        public static string DefaultUserObjectFolder
        {
            get { return EnsureFolder(Path.Combine(Root, "UserObjects")); }
        }

        /// <summary>root/Settings/ (made on use), with a trailing separator.</summary>
        internal static string SettingsFolder
        {
            get { return EnsureFolder(Path.Combine(Root, "Settings")); }
        }

        /// <summary>
        /// root/ImageStitcher.exe; when the root has been moved and holds no stitcher, the one that
        /// the build places beside Grasshopper.dll.
        /// </summary>
        public static string ImageStitcherApplication
        {
            get
            {
                var path = Path.Combine(Root, "ImageStitcher.exe");
                if (File.Exists(path)) return path;
                var beside = Path.Combine(AssemblyFolder, "ImageStitcher.exe");
                return File.Exists(beside) ? beside : path;
            }
        }

        static string EnsureFolder(string folder)
        {
            Directory.CreateDirectory(folder);
            return folder.EndsWith(Path.DirectorySeparatorChar.ToString()) ? folder : folder + Path.DirectorySeparatorChar;
        }
    }
}

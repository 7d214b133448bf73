using System;
using System.IO;


//Grasshopper
using Grasshopper;
using Grasshopper.Kernel;

namespace MetaHopper
{
    public static class RelPathExtensions
    {
        /// <summary>
        /// Creates a relative path from one file or folder to another.
        /// </summary>
        /// <param name="to">Contains the path that defines the endpoint of the relative path.</param>
        /// <param name="from">Contains the directory that defines the start of the relative path.</param>
        /// <returns>The relative path from the start directory to the end path.</returns>
        /// <exception cref="ArgumentNullException"><para><paramref name="from"/> is <c>null</c>.</para>
        /// <para>-or-</para>
        /// <para><paramref name="to"/> is <c>null</c>.</para></exception>

        public static string GetRelativePathTo(this string to, string from)
        {
            // Both strings are wrapped as FileInfo, so neither gets a trailing separator. The last
            // segment of "from" is treated as a file name and drops out.
            return new FileInfo(from).GetRelativePathTo(new FileInfo(to));
        }

        /// <summary>
        /// Creates a relative path from one file or folder to another.
        /// </summary>
        /// <param name="from">Contains the directory that defines the start of the relative path.</param>
        /// <param name="to">Contains the path that defines the endpoint of the relative path.</param>
        /// <returns>The relative path from the start directory to the end path.</returns>
        /// <exception cref="ArgumentNullException"><para><paramref name="from"/> is <c>null</c>.</para>
        /// <para>-or-</para>
        /// <para><paramref name="to"/> is <c>null</c>.</para></exception>

        public static string GetRelativePathFrom(this string from, string to)
        {
            return new FileInfo(to).GetRelativePathFrom(new FileInfo(from));
        }

        /// <summary>
        /// Creates a relative path from one file or folder to another.
        /// </summary>
        /// <param name="to">Contains the path that defines the endpoint of the relative path.</param>
        /// <param name="from">Contains the directory that defines the start of the relative path.</param>
        /// <returns>The relative path from the start directory to the end path.</returns>

        public static string GetRelativePathFrom(this FileSystemInfo to, FileSystemInfo from)
        {
            return from.GetRelativePathTo(to);
        }

        /// <summary>
        /// Creates a relative path from one file or folder to another.
        /// </summary>
        /// <param name="from">Contains the directory that defines the start of the relative path.</param>
        /// <param name="to">Contains the path that defines the endpoint of the relative path.</param>
        /// <returns>The relative path from the start directory to the end path.</returns>

        public static string GetRelativePathTo(this FileSystemInfo from, FileSystemInfo to)
        {
            // A directory gets exactly one trailing backslash so Uri treats it as a folder.
            // Without it, its last name would be dropped as if it were a file.
            Func<FileSystemInfo, string> getPath = (fsi) =>
            {
                var dirInfo = fsi as DirectoryInfo;
                return dirInfo != null
                    ? dirInfo.FullName.TrimEnd('\\') + @"\"
                    : fsi.FullName;
            };

            var fromPath = getPath(from);
            var toPath = getPath(to);

            var fromUri = new Uri(fromPath);
            var toUri = new Uri(toPath);

            // MakeRelativeUri escapes characters such as spaces (%20); unescaping restores them.
            // For example, from C:\a\b\f.gh to C:\a\c\x.txt gives "..\c\x.txt".
            return Uri.UnescapeDataString(fromUri.MakeRelativeUri(toUri).ToString())
                .Replace('/', Path.DirectorySeparatorChar);
        }

        /// <summary>
        /// Resolves a relative path (i.e. ..\\..\\some\\path) to an absolute path, using the referencePath as a reference
        /// </summary>
        public static string ResolveRelativePath(this string relativePath, string referencePath)
        {
            // Null or empty input is returned unchanged.
            if (string.IsNullOrEmpty(relativePath))
                return relativePath;

            // The base is the folder of referencePath, which is taken as a file. A rooted
            // relativePath replaces the base in Path.Combine, and GetFullPath collapses "..". For
            // example, "..\data\a.csv" against C:\proj\def\x.gh gives C:\proj\data\a.csv.
            Uri uri = new Uri(Path.GetFullPath(Path.Combine(Path.GetDirectoryName(referencePath), relativePath)));
            return uri.LocalPath;
        }
    }
}

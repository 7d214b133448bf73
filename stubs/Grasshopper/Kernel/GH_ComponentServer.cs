// Stand-in for the host's component server: written for this project, not the host's code.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;

namespace Grasshopper.Kernel
{
    /// <summary>
    /// Loads plug-in assemblies and makes document objects by their component id.
    /// </summary>
    public class GH_ComponentServer
    {
        readonly Dictionary<Guid, Type> m_types = new Dictionary<Guid, Type>();
        internal readonly Dictionary<string, Guid> Aliases = new Dictionary<string, Guid>();
        internal readonly Dictionary<string, Bitmap> CategoryIcons = new Dictionary<string, Bitmap>();
        internal readonly List<IGH_UpgradeObject> Upgraders = new List<IGH_UpgradeObject>();
        internal readonly List<GH_AssemblyInfo> Libraries = new List<GH_AssemblyInfo>();

        internal GH_ComponentServer()
        {
            RegisterTypes(LoadableTypes(typeof(GH_ComponentServer).Assembly));
        }

        public void AddAlias(string alias, Guid id) { Aliases[alias] = id; }

        public void AddCategoryIcon(string category, Bitmap icon) { CategoryIcons[category] = icon; }

        /// <summary>A new object of the type registered under that component id, or null.</summary>
        public IGH_DocumentObject EmitObject(Guid id)
        {
            Type type;
            if (!m_types.TryGetValue(id, out type)) return null;
            return (IGH_DocumentObject)Activator.CreateInstance(type);
        }

        /// <summary>
        /// Loads a plug-in: runs its priority loaders, keeps its info, and registers its document
        /// objects and upgraders. Types that fail to load are skipped.
        /// </summary>
        public bool LoadExternalAssembly(string path)
        {
            var types = LoadableTypes(Assembly.LoadFrom(path));
            foreach (var type in types.Where(t => typeof(GH_AssemblyPriority).IsAssignableFrom(t)))
            {
                var priority = Create(type) as GH_AssemblyPriority;
                if (priority != null && priority.PriorityLoad() == GH_LoadingInstruction.Abort) return false;
            }
            Libraries.AddRange(types.Where(t => typeof(GH_AssemblyInfo).IsAssignableFrom(t)).Select(Create).OfType<GH_AssemblyInfo>());
            Upgraders.AddRange(types.Where(t => typeof(IGH_UpgradeObject).IsAssignableFrom(t)).Select(Create).OfType<IGH_UpgradeObject>());
            RegisterTypes(types);
            return true;
        }

        void RegisterTypes(IEnumerable<Type> types)
        {
            foreach (var type in types.Where(t => typeof(IGH_DocumentObject).IsAssignableFrom(t)))
            {
                var obj = Create(type) as IGH_DocumentObject;
                if (obj != null) m_types[obj.ComponentGuid] = type;
            }
        }

        static List<Type> LoadableTypes(Assembly assembly)
        {
            Type[] types;
            try { types = assembly.GetTypes(); }
            catch (ReflectionTypeLoadException e) { types = e.Types; }
            return types.Where(t => t != null && t.IsClass && !t.IsAbstract && t.IsPublic && t.GetConstructor(Type.EmptyTypes) != null).ToList();
        }

        static object Create(Type type)
        {
            try { return Activator.CreateInstance(type); }
            catch { return null; }
        }
    }
}

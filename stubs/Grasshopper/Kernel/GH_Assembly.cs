// Stand-in for the host's plug-in loading types: written for this project, not the host's code.
using System;
using System.Drawing;

namespace Grasshopper.Kernel
{
    /// <summary>What a plug-in tells the host about itself.</summary>
    public abstract class GH_AssemblyInfo
    {
        public virtual string Name { get { return ""; } }
        public virtual string Description { get { return ""; } }
        public virtual string AssemblyName { get { return ""; } }
        public virtual string AuthorContact { get { return ""; } }
        public virtual string AuthorName { get { return ""; } }
        public virtual Bitmap AssemblyIcon { get { return null; } }
        public virtual string AssemblyVersion { get { return ""; } }
        public virtual Guid Id { get { return Guid.Empty; } }
    }

    /// <summary>Runs when the host loads a plug-in, before its objects are used.</summary>
    public abstract class GH_AssemblyPriority
    {
        public abstract GH_LoadingInstruction PriorityLoad();
    }
}

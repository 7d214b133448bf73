// Stand-in for the host's data types: written for this project, not the host's code.
using System.Collections.Generic;
using Grasshopper.Kernel.Types;

namespace Grasshopper.Kernel.Data
{
    /// <summary>A data tree seen without its item type.</summary>
    public interface IGH_Structure
    {
        IList<GH_Path> Paths { get; }
        int PathCount { get; }
        int DataCount { get; }
        IEnumerable<IGH_Goo> AllData(bool skipNulls);
        /// <summary>The branch at the path, or null when there is none.</summary>
        System.Collections.IList get_Branch(GH_Path path);
        void Clear();
    }
}

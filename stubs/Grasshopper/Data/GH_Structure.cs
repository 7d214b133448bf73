// Stand-in for the host's data types: written for this project, not the host's code.
using System;
using System.Collections.Generic;
using Grasshopper.Kernel.Types;

namespace Grasshopper.Kernel.Data
{
    /// <summary>A data tree: lists of items, each under a path, kept in path order.</summary>
    public class GH_Structure<T> : IGH_Structure where T : IGH_Goo
    {
        private readonly SortedList<GH_Path, List<T>> _branches = new SortedList<GH_Path, List<T>>();

        /// <summary>The branches, in path order.</summary>
        public IList<List<T>> Branches => _branches.Values;

        /// <summary>The paths, in order.</summary>
        public IList<GH_Path> Paths => _branches.Keys;

        public int PathCount => _branches.Count;

        /// <summary>All items, nulls included.</summary>
        public int DataCount
        {
            get
            {
                int n = 0;
                foreach (var b in _branches.Values) n += b.Count;
                return n;
            }
        }

        /// <summary>Adds an item to the branch {0}.</summary>
        public void Append(T item) => Append(item, new GH_Path(0));

        public void Append(T item, GH_Path path) => BranchFor(path).Add(item);

        /// <summary>Adds the items to the branch at the path; an empty range still creates the branch.</summary>
        public void AppendRange(IEnumerable<T> items, GH_Path path)
        {
            var branch = BranchFor(path);
            if (items != null) branch.AddRange(items);
        }

        /// <summary>All items in path order, optionally without the nulls.</summary>
        public IEnumerable<IGH_Goo> AllData(bool skipNulls)
        {
            foreach (var b in _branches.Values)
                foreach (var item in b)
                    if (!(skipNulls && item == null)) yield return item;
        }

        /// <summary>The branch at the path, or null when there is none.</summary>
        public List<T> get_Branch(GH_Path path)
        {
            if (path is null) return null;
            return _branches.TryGetValue(path, out var b) ? b : null;
        }

        System.Collections.IList IGH_Structure.get_Branch(GH_Path path) => get_Branch(path);

        public void Clear() => _branches.Clear();

        private List<T> BranchFor(GH_Path path)
        {
            if (path is null) throw new ArgumentNullException(nameof(path));
            if (!_branches.TryGetValue(path, out var b))
            {
                b = new List<T>();
                _branches.Add(new GH_Path(path), b);
            }
            return b;
        }
    }
}

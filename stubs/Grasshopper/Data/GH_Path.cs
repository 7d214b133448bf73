// Stand-in for the host's data types: written for this project, not the host's code.
using System;
using System.Text;

namespace Grasshopper.Kernel.Data
{
    /// <summary>An address of a branch in a data tree, such as {0;1}. Never changed after construction.</summary>
    public class GH_Path : IComparable<GH_Path>
    {
        private readonly int[] _indices;

        public GH_Path() { _indices = new int[0]; }

        public GH_Path(params int[] indices) { _indices = indices == null ? new int[0] : (int[])indices.Clone(); }

        public GH_Path(GH_Path other) { _indices = other == null ? new int[0] : (int[])other._indices.Clone(); }

        /// <summary>A copy of the indices.</summary>
        public int[] Indices => (int[])_indices.Clone();

        public int Length => _indices.Length;

        public int this[int index] => _indices[index];

        /// <summary>A new path with one more index at the end; this path is unchanged.</summary>
        public GH_Path AppendElement(int index)
        {
            var next = new int[_indices.Length + 1];
            Array.Copy(_indices, next, _indices.Length);
            next[_indices.Length] = index;
            return new GH_Path(next);
        }

        /// <summary>A new path without the last index; this path is unchanged.</summary>
        public GH_Path CullElement()
        {
            if (_indices.Length == 0) return new GH_Path();
            var next = new int[_indices.Length - 1];
            Array.Copy(_indices, next, next.Length);
            return new GH_Path(next);
        }

        public int CompareTo(GH_Path other)
        {
            if (other is null) return 1;
            int n = Math.Min(_indices.Length, other._indices.Length);
            for (int i = 0; i < n; i++)
            {
                int c = _indices[i].CompareTo(other._indices[i]);
                if (c != 0) return c;
            }
            return _indices.Length.CompareTo(other._indices.Length);
        }

        public override bool Equals(object obj)
        {
            var other = obj as GH_Path;
            if (other is null || other._indices.Length != _indices.Length) return false;
            for (int i = 0; i < _indices.Length; i++)
                if (_indices[i] != other._indices[i]) return false;
            return true;
        }

        public override int GetHashCode()
        {
            unchecked
            {
                int hash = 17;
                foreach (int i in _indices) hash = hash * 31 + i;
                return hash;
            }
        }

        public static bool operator ==(GH_Path a, GH_Path b) => a is null ? b is null : a.Equals(b);

        public static bool operator !=(GH_Path a, GH_Path b) => !(a == b);

        public override string ToString()
        {
            var sb = new StringBuilder("{");
            for (int i = 0; i < _indices.Length; i++)
            {
                if (i > 0) sb.Append(';');
                sb.Append(_indices[i]);
            }
            return sb.Append('}').ToString();
        }
    }
}

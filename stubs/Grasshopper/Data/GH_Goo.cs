// Stand-in for the host's data types: written for this project, not the host's code.
namespace Grasshopper.Kernel.Types
{
    /// <summary>Base of goo that wraps a value of type T.</summary>
    public abstract class GH_Goo<T> : IGH_Goo
    {
        protected T m_value;

        protected GH_Goo() { }

        protected GH_Goo(T value) { m_value = value; }

        public virtual T Value
        {
            get => m_value;
            set => m_value = value;
        }

        public abstract bool IsValid { get; }
        public abstract string TypeName { get; }
        public abstract string TypeDescription { get; }
        public abstract IGH_Goo Duplicate();
        public abstract override string ToString();

        /// <summary>The plain value, read through the virtual Value.</summary>
        public virtual object ScriptVariable() => Value;
    }
}

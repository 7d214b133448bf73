// Stand-in for the host's data types: written for this project, not the host's code.
namespace Grasshopper.Kernel.Types
{
    /// <summary>A wrapped data item that flows along wires.</summary>
    public interface IGH_Goo
    {
        bool IsValid { get; }
        string TypeName { get; }
        string TypeDescription { get; }
        IGH_Goo Duplicate();
        string ToString();
        /// <summary>The plain value.</summary>
        object ScriptVariable();
    }
}

// Stand-in for the host's canvas enumerations: written for this project, not the host's code.
namespace Grasshopper.GUI.Canvas
{
    /// <summary>The passes of a canvas paint: wires first, then objects.</summary>
    public enum GH_CanvasChannel { Wires, Objects }

    /// <summary>
    /// What attributes answer to a mouse event: Ignore (not mine), Handled (done), Capture (send me
    /// the following events), Release (stop sending me the following events).
    /// </summary>
    public enum GH_ObjectResponse { Ignore, Handled, Capture, Release }

    /// <summary>The colour schemes of capsules.</summary>
    public enum GH_Palette { Normal, Locked, Black, Grey }

    /// <summary>Whether a named view sets the pivot only or the pivot and the zoom.</summary>
    public enum GH_NamedViewType { PivotOnly, PivotAndZoom }
}

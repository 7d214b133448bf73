// Stand-in for the host's global instances: written for this project, not the host's code.
using Grasshopper.GUI;
using Grasshopper.GUI.Canvas;
using Grasshopper.Kernel;

namespace Grasshopper
{
    /// <summary>Raised when a canvas has been made.</summary>
    public delegate void CanvasCreatedEventHandler(GH_Canvas canvas);

    /// <summary>The editor, the canvas and the component server that the whole process shares.</summary>
    public static class Instances
    {
        static GH_ComponentServer m_componentServer;

        /// <summary>The last document editor made (set by its constructor).</summary>
        public static GH_DocumentEditor DocumentEditor { get; internal set; }

        /// <summary>The last canvas made (set by its constructor).</summary>
        public static GH_Canvas ActiveCanvas { get; internal set; }

        /// <summary>The component server, made on first use.</summary>
        public static GH_ComponentServer ComponentServer
        {
            get
            {
                if (m_componentServer == null) m_componentServer = new GH_ComponentServer();
                return m_componentServer;
            }
        }

        /// <summary>Raised by every new canvas, after the editor that owns it (if any) is set.</summary>
        public static event CanvasCreatedEventHandler CanvasCreated;

        internal static void RaiseCanvasCreated(GH_Canvas canvas)
        {
            var handler = CanvasCreated;
            if (handler != null) handler(canvas);
        }

        /// <summary>Repaints the active canvas now, if there is one.</summary>
        public static void RedrawAll()
        {
            var canvas = ActiveCanvas;
            if (!Usable(canvas)) return;
            if (canvas.IsHandleCreated && canvas.InvokeRequired) canvas.BeginInvoke(new System.Action(canvas.Refresh));
            else canvas.Refresh();
        }

        /// <summary>Marks the active canvas for repainting, if there is one.</summary>
        public static void InvalidateCanvas()
        {
            var canvas = ActiveCanvas;
            if (!Usable(canvas)) return;
            if (canvas.IsHandleCreated && canvas.InvokeRequired) canvas.BeginInvoke(new System.Action(() => canvas.Invalidate()));
            else canvas.Invalidate();
        }

        static bool Usable(GH_Canvas canvas)
        {
            return canvas != null && !canvas.IsDisposed && !canvas.Disposing;
        }
    }
}

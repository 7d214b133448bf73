using System.Drawing;
using System.Linq;
using Grasshopper;
using Grasshopper.GUI;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Special;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace MetaHopper.Tests
{
    /// <summary>
    /// Plays the host: loads the plug-in into the component server, opens the editor with its
    /// canvas, and puts a new document on the canvas.
    /// </summary>
    static class Host
    {
        static bool loaded;

        public static GH_Document NewDocument()
        {
            if (!loaded)
            {
                Instances.ComponentServer.LoadExternalAssembly(typeof(MetaHopperInfo).Assembly.Location);
                loaded = true;
            }
            if (Instances.DocumentEditor == null)
                new GH_DocumentEditor();
            var doc = new GH_Document();
            Instances.ActiveCanvas.Document = doc;
            return doc;
        }

        /// <summary>Places an object on the document at a canvas point, as dropping it there does.</summary>
        public static T Place<T>(this GH_Document doc, T obj, float x = 0, float y = 0) where T : IGH_DocumentObject
        {
            obj.Attributes.Pivot = new PointF(x, y);
            doc.AddObject(obj, false);
            return obj;
        }

        public static GH_Panel Panel(this GH_Document doc, string text, bool multiline = true, string nickname = "Panel")
        {
            var panel = new GH_Panel { NickName = nickname };
            panel.Properties.Multiline = multiline;
            panel.SetUserText(text);
            return doc.Place(panel);
        }

        public static GH_NumberSlider Slider(this GH_Document doc, decimal value, string nickname = "Slider")
        {
            var slider = new GH_NumberSlider { NickName = nickname };
            slider.Slider.Maximum = 100;
            slider.Slider.Value = value;
            return doc.Place(slider);
        }

        /// <summary>Draws a wire from an output to an input.</summary>
        public static void Wire(IGH_Param from, IGH_Param to)
        {
            to.AddSource(from);
        }

        public static IGH_Param In(this IGH_Component c, string name) { return c.Params.Input.First(p => p.Name == name); }
        public static IGH_Param Out(this IGH_Component c, string name) { return c.Params.Output.First(p => p.Name == name); }

        /// <summary>Adds the optional input of a variable-parameter component, as the host's zoomable UI does.</summary>
        public static IGH_Param AddOptionalInput(IGH_Component component)
        {
            var variable = (IGH_VariableParameterComponent)component;
            int index = component.Params.Input.Count;
            if (!variable.CanInsertParameter(GH_ParameterSide.Input, index)) return null;
            var param = variable.CreateParameter(GH_ParameterSide.Input, index);
            component.Params.RegisterInputParam(param);
            variable.VariableParameterMaintenance();
            component.ExpireSolution(false);
            return param;
        }

        public static string[] Items(this IGH_Param p)
        {
            return p.VolatileData.AllData(false).Select(g => g == null ? null : g.ToString()).ToArray();
        }
    }
}

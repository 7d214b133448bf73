using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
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
            /// <summary>Hands a mouse event at a canvas point to the canvas in control coordinates, as real input does.</summary>
        public static void Mouse(string kind, MouseButtons button, PointF canvasPoint)
        {
            var canvas = Instances.ActiveCanvas;
            var at = canvas.Viewport.CanvasToControl(canvasPoint);
            var e = new MouseEventArgs(button, kind == "Move" ? 0 : 1, (int)Math.Round(at.X), (int)Math.Round(at.Y), 0);
            typeof(Control).GetMethod("OnMouse" + kind, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(canvas, new object[] { e });
        }

        public static void Click(PointF canvasPoint, MouseButtons button = MouseButtons.Left)
        {
            Mouse("Down", button, canvasPoint);
            Mouse("Up", button, canvasPoint);
        }

        /// <summary>Clicks an item of the editor's MetaHopper menu, as a user does.</summary>
        public static void ClickMenu(string text)
        {
            var menu = Instances.DocumentEditor.MainMenuStrip.Items.OfType<ToolStripMenuItem>().Single(i => i.Text == "MetaHopper");
            menu.DropDownItems.OfType<ToolStripMenuItem>().Single(i => i.Text == text).PerformClick();
        }

        /// <summary>
        /// Clicks the button with that text on every modal window that opens while act runs (closes
        /// the window when it has no such button); returns their titles.
        /// </summary>
        public static List<string> Answering(string button, Action act)
        {
            var titles = new List<string>();
            using (var timer = new Timer { Interval = 50 })
            {
                timer.Tick += (s, e) =>
                {
                    foreach (var form in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
                    {
                        titles.Add(form.Text);
                        var answer = Controls(form).OfType<Button>().FirstOrDefault(b => b.Text.Replace("&", "") == button);
                        if (answer != null) answer.PerformClick(); else form.Close();
                    }
                };
                timer.Start();
                act();
            }
            return titles;
        }

        static IEnumerable<Control> Controls(Control c)
        {
            return c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(Controls(x)));
        }
}
}

/*
 * Holds one row of the bottleneck list: a component's nickname, its processor time in ticks, and a
 * text and colour describing that time as a share of the document's total. The constructor takes
 * these values once, so a row does not change after it is created. ZoomToItem passes the stored
 * object to MH_Util.JumpToTarget.
 */
using Grasshopper.GUI.Gradient;
using Grasshopper.Kernel;
using System;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace MetaHopper
{
    public class BottleneckNavigatorItem
    {
        public string Nickname { get; set; }
        public long Runtime { get; set; }
        public string RuntimeRepresentation { get; set; }
        public System.Windows.Media.Color runtimeColor { get; set; }

        IGH_ActiveObject GHObject = null;

        public BottleneckNavigatorItem(IGH_ActiveObject o)
        {
            GHObject = o;
            Nickname = o.NickName;
            Runtime = o.ProcessorTime.Ticks;
            processTicks();
        }

        public void ZoomToItem()
        {
            MH_Util.JumpToTarget(GHObject);
        }

        void processTicks()
        {
            // Locked objects get no text or colour, so RuntimeRepresentation stays null and
            // runtimeColor keeps its default.
            if (!GHObject.Locked)
            {
                var runtime = GHObject.ProcessorTime;

                // With Threshold at zero, any object whose time is above zero milliseconds gets a
                // description.
                if (runtime.TotalMilliseconds > Threshold)
                {
                    // The share is measured against the document's ObjectSpan and clamped to 0..1.
                    // For example, 50 ms of a 200 ms span gives 0.25, which is shown as "50ms
                    // (25%)" and coloured from the gradient at 0.25.
                    double ratio = (double)runtime.Ticks / docSpan.Ticks;
                    ratio = Math.Max(ratio, 0.0);
                    ratio = Math.Min(ratio, 1.0);

                    string result = String.Empty;

                    // The largest unit that reaches 1 is used, so 90 s gives "1.5 minutes" and 2.5
                    // s gives "2.5s".
                    if (runtime.TotalHours >= 1.0)
                        result = String.Format("{0:0.0} hours ({1:0}%)", runtime.TotalHours, ratio * 100.0);
                    else if (runtime.TotalMinutes >= 1.0)
                        result = String.Format("{0:0.0} minutes ({1:0}%)", runtime.TotalMinutes, ratio * 100.0);
                    else if (runtime.TotalSeconds >= 1.0)
                        result = String.Format("{0:0.0}s ({1:0}%)", runtime.TotalSeconds, ratio * 100.0);
                    else
                        result = String.Format("{0:0}ms ({1:0}%)", runtime.TotalMilliseconds, ratio * 100.0);

                    RuntimeRepresentation = result;
                    runtimeColor = MH_Util.ToMediaColor(tagGradient.ColourAt(ratio));
                }
            }
        }

        static int Threshold
        {
            get { return 0; }
        }

        static TimeSpan docSpan
        {
            get { return Grasshopper.Instances.ActiveCanvas.Document.ObjectSpan; }
        }

        static GH_Gradient tagGradient
        {
            get
            {
                // A new gradient is built on each access. It runs from white at 0 through grey and
                // orange to light red at 0.75.
                GH_Gradient gradient = new GH_Gradient();
                gradient.AddGrip(0.0, System.Drawing.Color.FromArgb(255, 255, 255));
                gradient.AddGrip(0.25, System.Drawing.Color.FromArgb(200, 200, 200));
                gradient.AddGrip(0.5, System.Drawing.Color.FromArgb(255, 155, 0));
                gradient.AddGrip(0.75, System.Drawing.Color.FromArgb(255, 100, 100));
                return gradient;
            }
        }
    }
}

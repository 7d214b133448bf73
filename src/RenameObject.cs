/*
 * Sets the nicknames of document objects from a list of names. It renames the objects given on the
 * input, or, when none are given, the objects in ActiveObjects. Names are used in turn and wrap
 * around when there are more objects than names. The component has no outputs.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Linq;

using Rhino;

//Grasshopper
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;

using Rhino.Geometry;
using Rhino.Geometry.Collections;
using Rhino.Runtime;
using Grasshopper.Kernel.Types;
using System.Windows.Forms;
using System.Security.Cryptography;
namespace MetaHopper
{
    public class RenameObject : MH_SelectButtonComponent, MH_Ignore
    {
        public RenameObject() : base("Rename Object", "Rename", "Programmatically set the nickname of specified objects", "MetaHopper", "Attributes") {}

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("Objects", "O", "Optional list of objects to rename. Use as an alternative to the select button.", GH_ParamAccess.list);
            pManager[0].Optional = true;
            pManager.AddTextParameter("Names", "N", "Provide the new nicknames for these objects.", GH_ParamAccess.list);
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager) { }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            var names = new List<string>();
            var objects = new List<IGH_DocumentObject>();

            // Names is required; without it nothing is renamed.
            if (!DA.GetDataList("Names", names)) return;

            // An empty or missing Objects input falls back to ActiveObjects.
            bool useInput = DA.GetDataList("Objects", objects) && objects.Count > 0;

            if (useInput)
            {
                int i = 0;

                // OfType skips null entries, so the counter only advances for real objects.
                foreach (var o in objects.OfType<IGH_DocumentObject>())
                {
                    // The modulo cycles the names. For example, five objects with names [A, B] get
                    // A, B, A, B, A.
                    o.NickName = names[i % names.Count];
                    i++;
                }
            }
            else
            {
                int i = 0;

                foreach (var o in ActiveObjects.OfType<IGH_DocumentObject>())
                {
                    o.NickName = names[i % names.Count];
                    i++;
                }
            }
        }

        protected override System.Drawing.Bitmap Icon => MetaHopper.Properties.Resources.Rename;

        public override Guid ComponentGuid => new Guid("{EB315A88-CDB5-466B-AECD-D1A0E0D89EB0}");
    }
}

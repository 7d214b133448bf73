/*
 * Pushes values into other canvas objects, pairing the i-th object with the i-th value.
 * SolveInstance reads both lists, refuses lists of different length and converts each value
 * through GetValueFromGHType. It then hands the pairs to ProcessObjects, which calls the SetValue
 * helper only where the object's GetValue result differs.
 */
using System;
using System.Collections.Generic;

using Grasshopper.Kernel;
using Grasshopper;

using Rhino.Geometry;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Expressions;
using Grasshopper.Kernel.Types;
using Grasshopper.Kernel.Parameters;

namespace MetaHopper
{
    public partial class SetObjectValue : GH_Component
    {
        public SetObjectValue() : base("Set Object Value", "SetObj", "Tries to set the value of an object. What value it sets varies by type - it sets a slider's numeric value, a panel or scribble's text contents, etc", "MetaHopper", "Utility") { }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("Object to Set", "O", "The object whose value you wish to set", GH_ParamAccess.list);
            pManager.AddGenericParameter("Value to set", "V", "The value to set this object to.", GH_ParamAccess.list);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            List<IGH_DocumentObject> objects = new List<IGH_DocumentObject>();
            List<object> values = new List<object>();

            if (!DA.GetDataList("Object to Set", objects)) return;
            if (!DA.GetDataList("Value to set", values)) return;

            int len = objects.Count;

            // Lists of different length raise a warning and nothing is set. For example, three
            // objects with two values change none of the three.
            if(values.Count != len)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Value and Object lists must be the same length");
                return;
            }

            for(int i = 0; i < len; i++)
            {
                // Each value is replaced in place by its converted form before any object is
                // touched.
                values[i] = GetValueFromGHType(values[i]);
            }

            ProcessObjects(objects, values);
            
        }

        private void ProcessObjects(List<IGH_DocumentObject> objects, List<object> values)
        {
            for (int i = 0; i < objects.Count; i++)
            {
                var v = values[i];
                var o = objects[i];
                // This compares object references, so a boxed number that equals the current value
                // but is a separate instance still counts as different and is set again.
                if (o.GetValue() != v)
                {
                    objects[i].SetValue(v);
                }
            }
        }

        private void callback(GH_Document doc)
        {

        }

        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Properties.Resources.SetObjectValue;
            }
        }

        public override Guid ComponentGuid
        {
            get
            {
                return new Guid("{4e29f03a-c5bc-46f2-9fa4-cfee8fbb8024}");
            }
        }
    }
}

/*
 * Writes a list of data into another parameter's persistent data and defers the write to a
 * scheduled solution callback. SolveInstance checks that the target has a SetPersistentData method
 * and builds a List<T> typed by the first item's runtime type. It then finds the private generic
 * SetData through reflection so that T can be chosen at run time.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;

using Grasshopper.Kernel;
using Grasshopper;
using Grasshopper.Kernel.Types;
using Grasshopper.Kernel.Special;
using Grasshopper.GUI;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Expressions;
using Grasshopper.Kernel.Data;

using Rhino.Geometry;

namespace MetaHopper
{
    public class SetParamData : GH_Component
    {
        public SetParamData() : base("Set Param Data", "SetParamData", "Set the data in a given param. This is highly experimental and probably dangerous! \n" +
            "For best results, match the types of the param you're setting and the param containing \n" +
            "the data you're trying to push in.", "Metahopper", "Utility") { }


        public override Guid ComponentGuid
        {
            get
            {
                return new Guid("{F9CAC685-D9C6-4778-B022-C3AFC5280C58}");
            }
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("Param", "P", "The param to set", GH_ParamAccess.item);
            pManager.AddGenericParameter("Data to set", "D", "The data to insert into the parameter. Accepts an item or a list.", GH_ParamAccess.list);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
        }

        protected override Bitmap Icon
        {
            get
            {
                return Properties.Resources.SetParamData;
            }
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            IGH_Param param = null;
            List<object>  dataToSet = new List<object>();

            if (!DA.GetData("Param", ref param)) return;
            if (!DA.GetDataList("Data to set", dataToSet)) return;
            // Reflection only checks that a method with this name exists, and the real type check
            // happens in SetData's cast.
            if (param.GetType().GetMethods().Where(m => m.Name == "SetPersistentData").LastOrDefault() == null) { AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "This param does not support persistent data");  return; }


            // Every item must be of the first item's type or derive from it, because List<T>.Add
            // rejects anything else. Example: items of GH_Number give a List<GH_Number>.
            Type typeWeHave = dataToSet.First().GetType();
            object typedDataList = Activator.CreateInstance(typeof(List<>).MakeGenericType(typeWeHave));
            foreach(object o in dataToSet) typedDataList.GetType().GetMethod("Add").Invoke(typedDataList, new object[] { o });

            // This picks the first non-public instance method whose name contains SetData, which
            // here is the generic SetData below.
            MethodInfo setMethod = GetType().GetMethods(BindingFlags.Instance | BindingFlags.NonPublic).First(m => m.Name.Contains("SetData"));

            // The write runs in the callback before the next solution, five milliseconds later,
            // not inside the current one. MakeGenericMethod needs T to be a class that implements
            // IGH_Goo.
            OnPingDocument().ScheduleSolution(5, doc => { setMethod.MakeGenericMethod(typeWeHave).Invoke(this, new object[] { param, typedDataList }); });
        }

        private void SetData<T>(IGH_Param param, IEnumerable<T> data) where T : class, IGH_Goo
        {
            try
            {
                // If param is not a GH_PersistentParam of exactly this T, the cast yields null,
                // the catch swallows the resulting exception, and the param is left unchanged.
                var runtimeParam = param as GH_PersistentParam<T>;
                runtimeParam.PersistentData.Clear();
                runtimeParam.SetPersistentData(data);
            }
            catch
            {
                return;
            }
        }


    }
}

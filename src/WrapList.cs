/*
 * Turns each incoming list into one DataWrapper, passes it through the inherited SetName, and
 * outputs it wrapped as DataWrapper_Goo. Because the input has list access, each solve handles one
 * list and produces exactly one wrapped item.
 */
using Grasshopper.Kernel;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace MetaHopper
{
	public class WrapList : InputNameComponent
	{
		public WrapList()
			: base("Wrap List", "Wrap", "Converts a list of data into a single object", "MetaHopper", "Utility")
		{

		}


		#region Inputs/Outputs

		protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
		{
			pManager.AddGenericParameter("Data", "D", "Data to wrap", GH_ParamAccess.list);
		}

		protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
		{
			pManager.AddGenericParameter("Wrapped Data", "W", "The list converted to an object", GH_ParamAccess.item);
		}
		#endregion

		protected override void SolveInstance(IGH_DataAccess DA)
		{
			List<object> list = new List<object>();
			// When GetDataList fails, the output is left unset for this run.
			if (DA.GetDataList("Data", list))
			{
				DataWrapper wrapper = new DataWrapper(list);
				// The wrapper is handed to SetName before it is output, so any name given there
				// appears in its ToString.
				SetName(wrapper, DA);
				DA.SetData("Wrapped Data", new DataWrapper_Goo(wrapper));
			}
		}

		public override GH_Exposure Exposure
		{
			get
			{
				return GH_Exposure.secondary;
			}
		}
		protected override System.Drawing.Bitmap Icon
		{
			get
			{
				return Properties.Resources.Wrap;
			}
		}
		public override Guid ComponentGuid
		{
			get { return new Guid("FE9A95EE-6453-454B-8FC6-7EF04CFBED05"); }
		}
	}
}

/*
 * Reads a component object from its one input and reports its identity, parameters, canvas
 * placement, state and defining assembly on eleven outputs. Each SolveInstance call casts the
 * input to IGH_Component and writes every output by its registered name, so the names used in
 * SolveInstance must match those in RegisterOutputParams exactly. Nothing is kept between calls.
 */
using System;
using Grasshopper.Kernel;
using System.Drawing;

namespace MetaHopper
{
	public class ComponentInfo : GH_Component, MH_Ignore
	{
		public ComponentInfo()
			: base("Component Info", "Component Info", "Get information about a component object. Retrieve components with Document Info, Get Attached Component, or Get Selected Component.", "MetaHopper", "Document")
		{
			// Turns off this component's own preview, so the Pivot point and Bounds rectangle it
			// outputs are not drawn in the viewport by default; the inspected component is not
			// affected.
			this.Hidden = true;
		}
		#region Inputs/Outputs

		protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
		{
			pManager.AddGenericParameter("Component", "C", "The component you want to investigate.", GH_ParamAccess.item);
		}

		protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
		{
			pManager.AddTextParameter("Name", "N", "The name of the component", GH_ParamAccess.item);
			pManager.AddTextParameter("NickName", "NN", "The component nickname", GH_ParamAccess.item);
			// Each Guid output gets its own Param_Guid instance, added through the general
			// AddParameter overload.
			Grasshopper.Kernel.Parameters.Param_Guid guidParam = new Grasshopper.Kernel.Parameters.Param_Guid();
			pManager.AddParameter(guidParam, "Guid", "G", "The component instance guid", GH_ParamAccess.item);
			Grasshopper.Kernel.Parameters.Param_Guid cguidParam = new Grasshopper.Kernel.Parameters.Param_Guid();
			pManager.AddParameter(cguidParam, "Component Guid", "CG", "The component type guid", GH_ParamAccess.item);
			// Inputs and Outputs are list outputs that carry the parameter objects themselves, so
			// downstream components can inspect them further.
			pManager.AddGenericParameter("Inputs", "I", "The component's input params", GH_ParamAccess.list);
			pManager.AddGenericParameter("Outputs", "O", "The component's output params", GH_ParamAccess.list);
			pManager.AddPointParameter("Pivot", "P", "The location of the component", GH_ParamAccess.item);
			pManager.AddRectangleParameter("Bounds", "B", "The bounds of the component", GH_ParamAccess.item);
			pManager.AddBooleanParameter("Preview Visible", "V", "True if the component's preview is visible", GH_ParamAccess.item);
			pManager.AddBooleanParameter("Enabled", "E", "True if the component is currently enabled", GH_ParamAccess.item);
			pManager.AddGenericParameter("Assembly", "A", "The assembly this component belongs to", GH_ParamAccess.item);
		}
		#endregion

		protected override void SolveInstance(IGH_DataAccess DA)
		{
			IGH_Component comp = null;
			// When nothing is connected or the value cannot be cast to IGH_Component, GetData
			// returns false and no outputs are set for this run.
			if (!DA.GetData<IGH_Component>("Component", ref comp))
			{
				return;
			}
			DA.SetData("Name", comp.Name);
			DA.SetData("NickName", comp.NickName);
			DA.SetData("Guid", comp.InstanceGuid);
			DA.SetData("Component Guid", comp.ComponentGuid);
			DA.SetDataList("Inputs", comp.Params.Input);
			DA.SetDataList("Outputs", comp.Params.Output);
			// Canvas pivot and bounds come as System.Drawing values and are converted by MH_Util
			// helpers for the Point and Rectangle outputs.
			DA.SetData("Pivot", MH_Util.PointFToPoint3d(comp.Attributes.Pivot));
			DA.SetData("Bounds", MH_Util.BoundsToRect(comp.Attributes.Bounds));
			// Both flags are inverted: Hidden true gives Preview Visible false, and Locked true
			// gives Enabled false.
			DA.SetData("Preview Visible", !comp.Hidden);
			DA.SetData("Enabled", !comp.Locked);
			// Reports the assembly that defines the component's runtime type, found through
			// reflection.
			DA.SetData("Assembly", System.Reflection.Assembly.GetAssembly(comp.GetType()));
		}
		protected override System.Drawing.Bitmap Icon
		{
			get
			{
				return Properties.Resources.ComponentInfo;
			}
		}
		public override Guid ComponentGuid
		{
			get { return new Guid("{0CE02B30-34FB-49A0-84FC-6B1182198605}"); }
		}
	}
}

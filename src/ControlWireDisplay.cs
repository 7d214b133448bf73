/*
 * Sets the wire display mode (normal, faint or hidden) on parameters taken either from the Objects
 * input or from the ActiveObjects collection inherited from MH_SelectButtonComponent. When Objects
 * supplies data it replaces ActiveObjects; otherwise the collection keeps its earlier contents.
 * There are no outputs, since the component only changes other objects.
 */
using Grasshopper.GUI;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Types;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace MetaHopper
{
	public class ControlWireDisplay : MH_SelectButtonComponent, MH_Ignore
	{
		public ControlWireDisplay() : base("Control Wire Display", "WireDisplay", "Control the display of wires for parameters and components.", "MetaHopper", "Attributes") { }
		

		protected override void RegisterInputParams(GH_InputParamManager pManager)
		{
			pManager.AddGenericParameter("Objects", "O", "The optional objects to modify. Use select button otherwise.", GH_ParamAccess.tree);
			pManager[0].Optional = true;
			pManager.AddIntegerParameter("Wire Display", "W", "Normal, Faint, or Hidden.", GH_ParamAccess.item);
			Param_Integer param = pManager[1] as Param_Integer;
			param.AddNamedValue("Normal", 0);
			param.AddNamedValue("Faint", 1);
			param.AddNamedValue("Hidden", 2);
		}

		protected override void RegisterOutputParams(GH_OutputParamManager pManager)
		{
		}

		protected override void SolveInstance(IGH_DataAccess DA)
		{
			int wireDisplay = 0;
			// Without a display mode nothing is changed, even if objects are given.
			if (!DA.GetData("Wire Display", ref wireDisplay))
			{
				return;
			}
			GH_Structure<IGH_Goo> givenGoos = new GH_Structure<IGH_Goo>();
			// Only a non-empty tree replaces the current selection; an empty or missing input
			// leaves ActiveObjects as it was. Items that are not wrapped active objects are
			// skipped.
			if (DA.GetDataTree("Objects", out givenGoos) && givenGoos.DataCount > 0)
			{
				ActiveObjects.Clear();
				foreach (GH_ObjectWrapper wrapper in givenGoos.AllData(true).OfType<GH_ObjectWrapper>())
				{
					if (wrapper.Value is IGH_ActiveObject)
					{
						ActiveObjects.Add(wrapper.Value as IGH_ActiveObject);
					}
				}
			}
			// The integer is cast straight to the enum, matching the named values: 0 Normal, 1
			// Faint, 2 Hidden.
			GH_ParamWireDisplay display = (GH_ParamWireDisplay)wireDisplay;
			List<IGH_Param> Params = ActiveObjects.Where(ao => ao is IGH_Param).Cast<IGH_Param>().ToList();
			// For components the mode is applied to each of their input parameters; their output
			// parameters are left unchanged.
			ActiveObjects.Where(ao => ao is IGH_Component).Cast<IGH_Component>().ToList().ForEach(comp => { Params.AddRange(comp.Params.Input); });
			Params.ForEach(p => p.WireDisplay = display);
		}

		protected override System.Drawing.Bitmap Icon
		{
			get
			{
				return Properties.Resources.SetWires;
			}
		}
		public override Guid ComponentGuid
		{
			get { return new Guid("{2bd057c3-618b-47d2-98ea-286e412bd9fc}"); }
		}
	}
}

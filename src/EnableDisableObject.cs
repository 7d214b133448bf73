/*
 * Locks or unlocks solving for a set of document objects. When the Objects input holds data, it
 * replaces the targets in ActiveObjects. The actual locking is deferred through ScheduleSolution,
 * so it happens outside the running solution.
 */
using System;
using System.Linq;

using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;

namespace MetaHopper
{
  public class EnableDisableObject : MH_SelectButtonComponent, MH_Ignore
  {
    public EnableDisableObject() : base("Enable/Disable Object", "OnOff", "Programmatically enable/disable solving for specified objects", "MetaHopper", "Attributes") {}

    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
      pManager.AddGenericParameter("Objects", "O", "Optional list of objects to modify. Use as an alternative to the select button.", GH_ParamAccess.tree);
      pManager[0].Optional = true;
      pManager.AddBooleanParameter("Enabled", "E", "Set to true to enable solving for all objects - set to false to disable.", GH_ParamAccess.item);
    }


    protected override void RegisterOutputParams(GH_OutputParamManager pManager) {}

    protected override void SolveInstance(IGH_DataAccess DA)
    {
      bool active = false;
      GH_Structure<IGH_Goo> inputObjects = new GH_Structure<IGH_Goo>();


      if (!DA.GetData("Enabled", ref active))
        return;

      // Only GH_ObjectWrapper items whose Value is an IGH_ActiveObject are kept, and other items
      // are dropped silently. With no data, the existing ActiveObjects are used.
      if (DA.GetDataTree("Objects", out inputObjects) && inputObjects.DataCount > 0)
      {
        ActiveObjects.Clear();

        foreach (GH_ObjectWrapper o in inputObjects.AllData(true).OfType<GH_ObjectWrapper>())
        {
          if (o.Value is IGH_ActiveObject)
            ActiveObjects.Add(o.Value as IGH_ActiveObject);
        }
      }

      // Deferred by 5 ms, so objects are not locked or expired while the current solution is still
      // running.
      OnPingDocument().ScheduleSolution(5, doc => setObjects(active));
    }

    private void setObjects(bool active)
    {
      // All objects are locked first, then expired, so the scheduled solution recomputes them
      // under their new state.
      ActiveObjects.ToList().ForEach(o => o.Locked = !active);

      ActiveObjects.ToList().ForEach(o => o.ExpireSolution(false));
    }

    protected override System.Drawing.Bitmap Icon
    {
      get { return Properties.Resources.EnableDisable; }
    }

    public override Guid ComponentGuid
    {
      get { return new Guid("{476E0FAB-5A1B-442F-908C-DCA293A6AEA1}"); }
    }
  }
}

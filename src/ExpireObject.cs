/*
 * Expires chosen components or params after the current solution, so they recompute in the next
 * one. SolveInstance collects the targets across iterations into objectsToExpire.
 * AfterSolveInstance then schedules ExpireList, which acts only if the last Expire value was true.
 */
using System;
using System.Collections.Generic;

using Grasshopper.Kernel;
using System.Windows.Controls;
using System.Windows;
using Grasshopper.GUI;

namespace MetaHopper
{
  public class ExpireObject : MH_SelectButtonComponent
  {
    List<IGH_ActiveObject> objectsToExpire;
    bool ShouldExpire;
    public ExpireObject() :
      base("Expire Object",
      "Expire",
      "Expire / recompute a component or param",
      "Metahopper", "Utility")
    {
      ShouldExpire = false;
      objectsToExpire = new List<IGH_ActiveObject>();
    }

    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
      pManager.AddGenericParameter("Object to Expire", "O", "The component or param to expire", GH_ParamAccess.item);
      pManager[0].Optional = true;
      pManager.AddBooleanParameter("Expire", "E", "Set to true to expire this object", GH_ParamAccess.item);
    }

    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
    }

    protected override void SolveInstance(IGH_DataAccess DA)
    {
      bool expire = false;
      DA.GetData("Expire", ref expire);

      IGH_ActiveObject toExpire = null;

      // The list is rebuilt on every solve, and only the first iteration clears it.
      if (DA.Iteration == 0)
        objectsToExpire.Clear();

      if (DA.GetData("Object to Expire", ref toExpire))
      {
        objectsToExpire.Add(toExpire);
      }
      else
      {
        // With no object supplied, the ActiveObjects from the base class are added once, on the
        // first iteration.
        if (DA.Iteration == 0)
          objectsToExpire.AddRange(ActiveObjects);
      }

      // Each iteration overwrites this, so the last one decides.
      ShouldExpire = expire;
    }

    protected override void AfterSolveInstance()
    {
      // Scheduled after every solve. ExpireList then runs before the next solution, which
      // recomputes the expired objects.
      OnPingDocument().ScheduleSolution(5, ExpireList);

      base.AfterSolveInstance();
    }

    private void ExpireList(GH_Document doc)
    {
      if (ShouldExpire)
        foreach (var o in objectsToExpire)
          o.ExpireSolution(false);
    }

    protected override System.Drawing.Bitmap Icon
    {
      get { return Properties.Resources.ExpireObject; }
    }

    public override Guid ComponentGuid
    {
      get { return new Guid("{8054c70d-e5ed-457d-8b8e-dee18f8080ad}"); }
    }
  }
}

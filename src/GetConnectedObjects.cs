/*
 * Outputs the objects of the document holding this component that pass DependsOn when called on
 * this component.
 */
using System;
using Grasshopper.Kernel;
using System.Linq;

namespace MetaHopper
{
  public class GetConnectedObjects : GH_Component, MH_Ignore
  {
    public GetConnectedObjects()
      : base("Get Connected Objects", "Connected",
          "Gets all components and params connected to this component",
          "MetaHopper", "Object Retrieval")
    {
    }


    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
      pManager.AddGenericParameter("Objects", "O", "All the objects you want to retrieve", GH_ParamAccess.tree);
      pManager[0].Optional = true;
    }


    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
      pManager.AddGenericParameter("Objects", "O", "The data objects for these components and params", GH_ParamAccess.list);
    }

    protected override void SolveInstance(IGH_DataAccess DA)
    {
      // Runs a DependsOn test against every active object in the document on each solve, and
      // returns the ones that pass as a list.
      DA.SetDataList("Objects", OnPingDocument().ActiveObjects().Where(ao => DependsOn(ao)));
    }

    protected override System.Drawing.Bitmap Icon
    {
      get { return Properties.Resources.GetConnected; }
    }

    public override Guid ComponentGuid
    {
      get { return new Guid("{B07286F1-D4AD-4591-92F3-D5D2EDF8A5E4}"); }
    }
  }
}

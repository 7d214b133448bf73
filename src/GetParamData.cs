/*
 * Outputs the current volatile data of a param passed in, together with the branch path of each
 * item. A single item is output bare with its path. Otherwise the items are flattened into a list
 * wrapped in a DataWrapper, next to a second wrapped list with one path per item, so both lists
 * stay index-aligned.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Parameters;


namespace MetaHopper
{
    public class GetParamData : GH_Component
    {
        public GetParamData()
          : base("Get Param Data", "ParamData", "Get the set of data in a given param", "Metahopper", "Utility")
        {
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("Param", "P", "The param to extract", GH_ParamAccess.item);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Data", "D", "The data contained in the param. If multiple items present, a \"Wrapped list\" will be created.", GH_ParamAccess.item);
            pManager.AddGenericParameter("Data Paths", "P", "The branch path of the data. If multiple branches present, a \"Wrapped list\" will be created.", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            IGH_Param param = null;
            if (!DA.GetData<IGH_Param>("Param", ref param)) return;
            IGH_Structure paramData = param.VolatileData;
            // A single item is passed through unwrapped and paired with the structure's first
            // path.
            if (paramData.DataCount == 1)
            {
                DA.SetData("Data", paramData.AllData(false).FirstOrDefault());
                DA.SetData("Data Paths", paramData.Paths[0]);
            }
            else if (paramData.PathCount == 1)
            {
                List<IGH_Goo> dataList = paramData.AllData(false).ToList();
                var wrapper = new DataWrapper(dataList);
                var paths = new List<GH_Path>();
                // The one path is repeated for each item, e.g. three items on {0} give paths {0},
                // {0}, {0}.
                for (int i = 0; i < dataList.Count; i++)
                    paths.Add(paramData.Paths[0]);
                var pathWrapper = new DataWrapper(paths);
                DA.SetData("Data", wrapper);
                DA.SetData("Data Paths", pathWrapper);
            }
            else
            {
                List<object> dataList = new List<object>();
                List<GH_Path> pathList = new List<GH_Path>();
                // Branches are flattened in path order, e.g. {0}:[a,b] and {1}:[c] give data a, b,
                // c and paths {0}, {0}, {1}; a structure with no paths yields two empty wrapped
                // lists.
                foreach (var path in paramData.Paths)
                    foreach (var item in paramData.get_Branch(path))
                    {
                        dataList.Add(item);
                        pathList.Add(path);
                    }
                DA.SetData("Data", new DataWrapper(dataList));
                DA.SetData("Data Paths", new DataWrapper(pathList));
            }
        }

        protected override System.Drawing.Bitmap Icon => Properties.Resources.ParamData;

        public override Guid ComponentGuid => new Guid("{d72d8f7a-3149-41a3-b45a-2b8bd2c2c55b}");
    }
}

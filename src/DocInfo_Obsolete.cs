/*
 * Reports the name, file path, components, floating params and non-native plugin assemblies of the
 * document holding this component. With Auto Update on, it re-solves when objects are added to or
 * deleted from that document. The Obsolete and hidden Exposure overrides keep it off the toolbar,
 * while documents holding its ComponentGuid can still load it. SolveInstance gathers objects
 * through ExtractComponentsAndParams, optionally descending into clusters, and picks out plugin
 * assemblies by comparing them against Grasshopper's own .GHA files. m_autoUpdate and m_expired
 * carry the state between document events and solves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Special;
using Rhino;
using System.IO;

namespace MetaHopper
{
  public class DocInfo_Obsolete : GH_Component, MH_Ignore
  {
    /// <summary>
    /// Copy of the Auto Update input from the latest solve. OnChanged ignores document events while
    /// it is false.
    /// </summary>
    private bool m_autoUpdate;
    /// <summary>
    /// True from any expiry until SolveInstance completes, so events during a pending recompute do
    /// not expire the component again. It starts true, so events before the first solve are
    /// ignored.
    /// </summary>
    private bool m_expired;
    public DocInfo_Obsolete()
      : base("Document Info", "DocInfo",
          "Get information about the GH document and its components",
          "MetaHopper", "Document")
    {
      m_autoUpdate = false;
      m_expired = true;
    }

    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
      pManager.AddBooleanParameter("Auto Update", "AU", "Set to true to have this component list for changes to the GH document.", GH_ParamAccess.item, false);
      pManager.AddBooleanParameter("Recursive", "R", "Set to true to also look inside clusters inside this document for components and params.", GH_ParamAccess.item, false);
    }


    protected override void RegisterOutputParams(GH_OutputParamManager pManager)
    {
      pManager.AddTextParameter("Document Name", "N", "The name of the current document", GH_ParamAccess.item);
      pManager.AddTextParameter("Document File Path", "FP", "The path to this document, if it's saved", GH_ParamAccess.item);
      pManager.AddGenericParameter("Components", "C", "All the components in this Grasshopper document (Minus this one)", GH_ParamAccess.list);
      pManager.AddGenericParameter("Params", "P", "All the floating parameters in this Grasshopper document (Minus this one)", GH_ParamAccess.list);
      pManager.AddGenericParameter("3rd Party Assemblies", "A", "All the non-native assemblies that components in this document depend on", GH_ParamAccess.list);
    }

    public override bool Obsolete
    {
      get
      {
        return true;
      }
    }

    public override GH_Exposure Exposure
    {
      get
      {
        return GH_Exposure.hidden;
      }
    }



    protected override void SolveInstance(IGH_DataAccess DA)
    {
      bool auto = false;
      bool recursive = false;
      DA.GetData("Auto Update", ref auto);
      DA.GetData("Recursive", ref recursive);

      m_autoUpdate = auto;


      GH_Document doc = null;

      try
      {
        doc = OnPingDocument();
      }
      catch
      {
        AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Document not found.");
      }

      // Returning here leaves m_expired true, so document events stay ignored until the next
      // successful solve.
      if (doc == null)
        return;

      var allComponents = new List<IGH_Component>();
      var allParams = new List<IGH_Param>();

      ExtractComponentsAndParams(doc, allComponents, allParams, recursive);



      var grasshopperAssembly = Assembly.GetAssembly(typeof (GH_Component));

      // Every .GHA file in the Components folder beside the Grasshopper assembly counts as native.
      // The CodeBase URI is converted to a local path first.
      var assemblyfiles = Directory.EnumerateFiles(Path.GetDirectoryName(new Uri(grasshopperAssembly.CodeBase).LocalPath) + @"\Components\",
        "*.GHA");

      IEnumerable<Assembly> nativeAssemblies = assemblyfiles.Select(g => Assembly.ReflectionOnlyLoadFrom(g));


      nativeAssemblies = nativeAssemblies.Union(new List<Assembly> { grasshopperAssembly });

      // Matching is by FullName, since reflection-only loads give different Assembly instances
      // from executing ones. The deferred nativeAssemblies query is enumerated again for each
      // candidate.
      var thirdPartyAssemblies = (from a in allComponents.Union<IGH_ActiveObject>(allParams).Select(c => Assembly.GetAssembly(c.GetType()))
        .Distinct()
        .ToList()
        where !nativeAssemblies.Select(na => na.FullName).Contains(a.FullName)
        select a).ToList();



      DA.SetData("Document Name", doc.DisplayName);
      DA.SetData("Document File Path", doc.FilePath);
      DA.SetDataList("Components", allComponents);
      DA.SetDataList("Params", allParams);
      DA.SetDataList("3rd Party Assemblies", thirdPartyAssemblies);

      m_expired = false;
    }

    /// <summary>
    /// Appends into the caller's lists, so cluster recursion adds into one pair. MH_Ignore objects,
    /// this component included, are skipped.
    /// </summary>
    private void ExtractComponentsAndParams(GH_Document doc, List<IGH_Component> allComponents, List<IGH_Param> allParams, bool recursive)
    {
      var components = doc.ActiveObjects().Where(ao => ao is IGH_Component && !(ao is MH_Ignore)).Cast<IGH_Component>().ToList();

      if (recursive)
      {
        // Clusters are expanded first, so nested objects precede the outer ones. An outer C and a
        // cluster K containing A give A, C, K.
        foreach (var cluster in components.Where(comp => comp is GH_Cluster).Cast<GH_Cluster>().ToList())
        {
          try
          {
            // A failing cluster becomes a warning with the full exception text, and the remaining
            // clusters are still visited.
            ExtractComponentsAndParams(cluster.Document(""), allComponents, allParams, recursive);
          }
          catch (Exception e)
          {
            AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, e.ToString());
          }
        }
      }

      allComponents.AddRange(components);

      allParams.AddRange(doc.ActiveObjects().Where(ao => ao is IGH_Param && !(ao is MH_Ignore)).Cast<IGH_Param>().ToList());
    }


    private void RemoveHandlers(GH_Document doc)
    {
      doc.ObjectsAdded -= OnChanged;
      doc.ObjectsDeleted -= OnChanged;
    }

    private void AddHandlers(GH_Document doc)
    {
      // Detaching first keeps each handler subscribed only once across repeated attach calls.
      RemoveHandlers(doc);
      doc.ObjectsAdded += OnChanged;
      doc.ObjectsDeleted += OnChanged;
    }

    public override void ExpireSolution(bool recompute)
    {
      m_expired = true;
      base.ExpireSolution(recompute);
    }

    void OnChanged(object sender, EventArgs e)
    {
      if (m_autoUpdate)
      {
        // Several adds or deletes during one pending recompute expire the component only once.
        if (m_expired)
          return;
        ExpireSolution(true);
      }
    }

    public override void AddedToDocument(GH_Document document)
    {
      if (Locked)
      {
        RemoveHandlers(document);
        return;
      }

      AddHandlers(document);
    }

    public override void RemovedFromDocument(GH_Document document)
    {
      RemoveHandlers(document);
    }

    public override void DocumentContextChanged(GH_Document document, GH_DocumentContext context)
    {
      switch (context)
      {
        case GH_DocumentContext.Open:
        case GH_DocumentContext.Loaded:
        case GH_DocumentContext.Unlock:
          if (Locked)
          {
            RemoveHandlers(document);
            return;
          }
          AddHandlers(document);
          break;
        case GH_DocumentContext.Close:
        case GH_DocumentContext.Unloaded:
        case GH_DocumentContext.Lock:
          RemoveHandlers(document);
          break;
      }
    }

    protected override System.Drawing.Bitmap Icon
    {
      get { return Properties.Resources.DocumentInfo; }
    }

    public override Guid ComponentGuid
    {
      get { return new Guid("{b4061c49-c7a5-48ef-a9c6-90b60d698de0}"); }
    }

  }
}

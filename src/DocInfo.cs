/*
 * Reports the name, file path, components, floating params and non-native plugin assemblies of a
 * Grasshopper document. The document is either the one holding this component or one read from a
 * file given on File Path. SolveInstance picks the document, and ExtractComponentsAndParams
 * gathers its objects, descending into clusters when Recursive is set. Plugin assemblies are those
 * not found among the .GHA files in Grasshopper's Components folder. With Auto Update on, add and
 * delete events from the holding document expire this component, and m_autoUpdate and m_expired
 * carry the state between those events and solves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Special;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using Grasshopper;
using Rhino;
using Rhino.Collections;
using Rhino.DocObjects;
using Rhino.Geometry;

using System.IO;

namespace MetaHopper
{
  public class DocInfo : GH_Component, MH_Ignore
  {
    private bool m_autoUpdate;
    /// <summary>
    /// True from any expiry until SolveInstance finishes, so document events that arrive while a
    /// recompute is already pending do not expire the component again. It starts true, so events
    /// before the first solve are ignored.
    /// </summary>
    private bool m_expired;
    public DocInfo()
      : base("Document Info", "DocInfo",
          "Get information about the GH document and its components",
          "MetaHopper", "Document")
    {
      m_autoUpdate = false;
      m_expired = true;
    }

    protected override void RegisterInputParams(GH_InputParamManager pManager)
    {
      pManager.AddTextParameter("File Path", "FP", "An optional file path to read info from external files. If empty, active doc will be used.", GH_ParamAccess.item);
      pManager[0].Optional = true;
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

    protected override void SolveInstance(IGH_DataAccess DA)
    {
      bool auto = false;
      bool recursive = false;
      string filePath = "";

      // filePathPresent is false when the optional input carries no data, and that selects the
      // document holding this component.
      bool filePathPresent = DA.GetData("File Path", ref filePath);
      DA.GetData("Auto Update", ref auto);
      DA.GetData("Recursive", ref recursive);

      m_autoUpdate = auto;


      GH_Document doc = null;

      if (!filePathPresent)
      {
        try
        {
          doc = OnPingDocument();
        }
        catch
        {
          AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Document not found.");
        }
      }
      else
      {
        try
        {
          GH_DocumentIO docIO = new GH_DocumentIO();
          // Loads the file into a new GH_Document held by docIO. Any exception, such as a missing
          // or unreadable file, becomes the runtime error below and leaves doc null.
          docIO.Open(filePath);
          doc = docIO.Document;
        }
        catch(Exception e)
        {
          AddRuntimeMessage(GH_RuntimeMessageLevel.Error, string.Format("Something went wrong with file reading: {0}", e.Message));
        }
      }



      // m_expired stays true on this path, so OnChanged ignores later document events until the
      // component is expired again and solves successfully.
      if (doc == null)
      {
        AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Unable to retrieve a valid document");
        return;
      }


      var allComponents = new List<IGH_Component>();
      var allParams = new List<IGH_Param>();

      ExtractComponentsAndParams(doc, allComponents, allParams, recursive);



      var grasshopperAssembly = Assembly.GetAssembly(typeof (GH_Component));

      // Every .GHA file in the Components folder next to the Grasshopper assembly counts as
      // native. CodeBase is a URI, so it is turned into a local path first.
      var assemblyfiles = Directory.EnumerateFiles(Path.GetDirectoryName(new Uri(grasshopperAssembly.CodeBase).LocalPath) + @"\Components\",
        "*.GHA");

      // Select is deferred, so these reflection-only loads run again each time the where clause
      // below enumerates nativeAssemblies.
      IEnumerable<Assembly> nativeAssemblies = assemblyfiles.Select(g => Assembly.ReflectionOnlyLoadFrom(g));


      nativeAssemblies = nativeAssemblies.Union(new List<Assembly> { grasshopperAssembly });

      // Assemblies are compared by FullName because a reflection-only load gives a different
      // Assembly instance from the executing one. Example: objects from Grasshopper, one native
      // .GHA and one plugin leave three distinct assemblies, and only the plugin passes the
      // filter.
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

      // Marks the outputs as current, so the next added or deleted object can expire the component
      // again.
      m_expired = false;
    }

    /// <summary>
    /// Appends to the caller's lists, so recursive calls for clusters add into the same pair.
    /// Objects implementing MH_Ignore, this component included, are skipped.
    /// </summary>
    private void ExtractComponentsAndParams(GH_Document doc, List<IGH_Component> allComponents, List<IGH_Param> allParams, bool recursive)
    {
      var components = doc.ActiveObjects().Where(ao => ao is IGH_Component && !(ao is MH_Ignore)).Cast<IGH_Component>().ToList();

      if (recursive)
      {
        // Clusters are expanded before the outer objects are added, so nested objects come first.
        // For example, an outer document holding C and cluster K, where K contains A, yields the
        // list A, C, K.
        foreach (var cluster in components.Where(comp => comp is GH_Cluster).Cast<GH_Cluster>().ToList())
        {
          try
          {
            // A failure on one cluster becomes a warning with the full exception text, and the
            // loop moves on to the next cluster.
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
      // Removing first keeps each event subscribed only once, so repeated attach calls never make
      // OnChanged run twice per event.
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
      // Contexts not listed here leave the subscriptions as they are.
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
      get { return new Guid("{3B53C3C7-B39A-4778-83A5-823C0E7C6741}"); }
    }
  }
}

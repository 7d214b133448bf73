// Stand-in for the host's plain input objects: written for this project, not the host's code.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using GH_IO.Serialization;
using Grasshopper.GUI.Gradient;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Graphs;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;

namespace Grasshopper.Kernel.Special
{
    /// <summary>A true/false switch that outputs its value.</summary>
    public class GH_BooleanToggle : GH_Param<GH_Boolean>
    {
        public GH_BooleanToggle() : base("Boolean Toggle", "Toggle", "Boolean (true/false) toggle", "Params", "Input", GH_ParamAccess.item) { }
        public override Guid ComponentGuid { get { return new Guid("c520c933-f58a-50b6-b57b-d8ef3d1d33fb"); } }
        public bool Value { get; set; }
        internal override void CollectOwnData() { m_data.Append(new GH_Boolean(Value), new GH_Path(0)); }

        public override bool Write(GH_IWriter writer) { base.Write(writer); writer.SetBoolean("ToggleValue", Value); return true; }
        public override bool Read(GH_IReader reader) { base.Read(reader); Value = reader.GetBoolean("ToggleValue"); return true; }
    }

    /// <summary>A button that outputs whether it is held down.</summary>
    public class GH_ButtonObject : GH_Param<GH_Boolean>
    {
        public GH_ButtonObject() : base("Button", "Button", "Button object with two values", "Params", "Input", GH_ParamAccess.item) { }
        public override Guid ComponentGuid { get { return new Guid("7267d5b9-6008-57c8-8173-1429f9e0bc14"); } }
        public bool ButtonDown { get; set; }
        internal override void CollectOwnData() { m_data.Append(new GH_Boolean(ButtonDown), new GH_Path(0)); }
    }

    /// <summary>A colour that it outputs.</summary>
    public class GH_ColourSwatch : GH_Param<GH_Colour>
    {
        public GH_ColourSwatch() : base("Colour Swatch", "Swatch", "Colour (palette) swatch", "Params", "Input", GH_ParamAccess.item) { }
        public override Guid ComponentGuid { get { return new Guid("7ce91d67-bccb-534e-8396-a92b4976e465"); } }
        public Color SwatchColour { get; set; } = Color.White;
        internal override void CollectOwnData() { m_data.Append(new GH_Colour(SwatchColour), new GH_Path(0)); }

        public override bool Write(GH_IWriter writer) { base.Write(writer); writer.SetDrawingColor("SwatchColor", SwatchColour); return true; }
        public override bool Read(GH_IReader reader) { base.Read(reader); SwatchColour = reader.GetDrawingColor("SwatchColor"); return true; }
    }

    /// <summary>A point slider that outputs its point.</summary>
    public class GH_MultiDimensionalSlider : GH_Param<GH_Point>
    {
        public GH_MultiDimensionalSlider() : base("MD Slider", "MD Slider", "A multidimensional slider", "Params", "Input", GH_ParamAccess.item) { }
        public override Guid ComponentGuid { get { return new Guid("f6c44eda-a065-528a-b0ce-92be138330d6"); } }
        public Point3d Value { get; set; }
        internal override void CollectOwnData() { m_data.Append(new GH_Point(Value), new GH_Path(0)); }
    }

    /// <summary>A graph that maps numbers; here it passes its numbers on.</summary>
    public class GH_GraphMapper : GH_Param<GH_Number>
    {
        public GH_GraphMapper() : base("Graph Mapper", "Graph", "Represents a numeric mapping function", "Params", "Input", GH_ParamAccess.item) { }
        public override Guid ComponentGuid { get { return new Guid("ad5808b4-cbb3-5281-a544-1e12aa003517"); } }
        /// <summary>
        /// Nothing here reads Graph, so no number is remapped, unlike Grasshopper's Graph Mapper,
        /// which maps each input number through its graph.
        /// </summary>
        public GH_AbstractGraph Graph { get; set; } = new GH_AbstractGraph();
    }

    /// <summary>A gradient of colours.</summary>
    public class GH_GradientControl : GH_Param<GH_Colour>
    {
        public GH_GradientControl() : base("Gradient", "Gradient", "Represents a multiple colour gradient", "Params", "Input", GH_ParamAccess.item) { }
        public override Guid ComponentGuid { get { return new Guid("2e376382-6496-5a70-b5ca-c793b1280781"); } }
        /// <summary>
        /// Nothing here reads Gradient to make output, unlike Grasshopper's gradient, which turns
        /// numbers into colours along it.
        /// </summary>
        public GH_Gradient Gradient { get; set; } = new GH_Gradient();
    }
}

namespace Grasshopper.Kernel.Graphs
{
    public class GH_GraphGrip
    {
        public GH_GraphGrip(float x, float y) { Point = new PointF(x, y); }
        public PointF Point { get; set; }
    }

    /// <summary>The grips of a graph mapper.</summary>
    public class GH_AbstractGraph
    {
        public List<GH_GraphGrip> Grips { get; } = new List<GH_GraphGrip>();
    }
}

namespace Grasshopper.Kernel.Components
{
    /// <summary>A data dam: passes data on only when its transfer is possible.</summary>
    public class GH_DataDamComponent : GH_Param<Types.IGH_Goo>
    {
        public GH_DataDamComponent() : base("Data Dam", "Dam", "Delay data on its way through the document", "Params", "Util", GH_ParamAccess.item) { }
        public override Guid ComponentGuid { get { return new Guid("0609e549-2f5c-5332-bfd8-962736a4e21f"); } }
        /// <summary>
        /// Nothing here reads TransferPossible, so data is not held back, unlike Grasshopper's Data
        /// Dam, which delays data until it is released.
        /// </summary>
        public bool TransferPossible { get; set; }
    }
}

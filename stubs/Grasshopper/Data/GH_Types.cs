// Stand-in for the host's data types: written for this project, not the host's code.
using System;
using System.Drawing;
using System.Globalization;
using Rhino.Geometry;

namespace Grasshopper.Kernel.Types
{
    public class GH_Boolean : GH_Goo<bool>
    {
        public GH_Boolean() { }
        public GH_Boolean(bool value) : base(value) { }
        public override bool IsValid => true;
        public override string TypeName => "Boolean";
        public override string TypeDescription => "A true or false value";
        public override IGH_Goo Duplicate() => new GH_Boolean(Value);
        public override string ToString() => Value.ToString();
    }

    public class GH_Integer : GH_Goo<int>
    {
        public GH_Integer() { }
        public GH_Integer(int value) : base(value) { }
        public override bool IsValid => true;
        public override string TypeName => "Integer";
        public override string TypeDescription => "A whole number";
        public override IGH_Goo Duplicate() => new GH_Integer(Value);
        public override string ToString() => Value.ToString(CultureInfo.InvariantCulture);
    }

    public class GH_Number : GH_Goo<double>
    {
        public GH_Number() { }
        public GH_Number(double value) : base(value) { }
        public override bool IsValid => !double.IsNaN(Value);
        public override string TypeName => "Number";
        public override string TypeDescription => "A floating point number";
        public override IGH_Goo Duplicate() => new GH_Number(Value);
        public override string ToString() => Value.ToString(CultureInfo.InvariantCulture);
    }

    public class GH_String : GH_Goo<string>
    {
        public GH_String() { }
        public GH_String(string value) : base(value) { }
        public override bool IsValid => Value != null;
        public override string TypeName => "Text";
        public override string TypeDescription => "A piece of text";
        public override IGH_Goo Duplicate() => new GH_String(Value);
        public override string ToString() => Value ?? string.Empty;
    }

    public class GH_Colour : GH_Goo<Color>
    {
        public GH_Colour() { }
        public GH_Colour(Color value) : base(value) { }
        public override bool IsValid => true;
        public override string TypeName => "Colour";
        public override string TypeDescription => "An ARGB colour";
        public override IGH_Goo Duplicate() => new GH_Colour(Value);
        public override string ToString() => Value.ToString();
    }

    public class GH_Point : GH_Goo<Point3d>
    {
        public GH_Point() { }
        public GH_Point(Point3d value) : base(value) { }
        public override bool IsValid => Value.IsValid;
        public override string TypeName => "Point";
        public override string TypeDescription => "A point in 3D space";
        public override IGH_Goo Duplicate() => new GH_Point(Value);
        public override string ToString() => Value.ToString();
    }

    public class GH_Interval : GH_Goo<Interval>
    {
        public GH_Interval() { }
        public GH_Interval(Interval value) : base(value) { }
        public override bool IsValid => Value.IsValid;
        public override string TypeName => "Interval";
        public override string TypeDescription => "A numeric range";
        public override IGH_Goo Duplicate() => new GH_Interval(Value);
        public override string ToString() => Value.ToString();
    }

    public class GH_Plane : GH_Goo<Plane>
    {
        public GH_Plane() { }
        public GH_Plane(Plane value) : base(value) { }
        public override bool IsValid => Value.IsValid;
        public override string TypeName => "Plane";
        public override string TypeDescription => "A plane in 3D space";
        public override IGH_Goo Duplicate() => new GH_Plane(Value);
        public override string ToString() => Value.ToString();
    }

    public class GH_Rectangle : GH_Goo<Rectangle3d>
    {
        public GH_Rectangle() { }
        public GH_Rectangle(Rectangle3d value) : base(value) { }
        public override bool IsValid => Value.IsValid;
        public override string TypeName => "Rectangle";
        public override string TypeDescription => "A rectangle on a plane";
        public override IGH_Goo Duplicate() => new GH_Rectangle(Value);
        public override string ToString() => Value.ToString();
    }

    public class GH_Curve : GH_Goo<Curve>
    {
        public GH_Curve() { }
        public GH_Curve(Curve value) : base(value) { }
        public override bool IsValid => Value != null && Value.IsValid;
        public override string TypeName => "Curve";
        public override string TypeDescription => "A curve in 3D space";
        public override IGH_Goo Duplicate() => new GH_Curve(Value?.DuplicateCurve());
        public override string ToString() => Value == null ? "Null" : Value.ToString();
    }

    public class GH_Guid : GH_Goo<Guid>
    {
        public GH_Guid() { }
        public GH_Guid(Guid value) : base(value) { }
        public override bool IsValid => true;
        public override string TypeName => "Guid";
        public override string TypeDescription => "A globally unique identifier";
        public override IGH_Goo Duplicate() => new GH_Guid(Value);
        public override string ToString() => Value.ToString();
    }

    /// <summary>Wraps any object.</summary>
    public class GH_ObjectWrapper : GH_Goo<object>
    {
        public GH_ObjectWrapper() { }
        public GH_ObjectWrapper(object value) : base(value) { }
        public override bool IsValid => Value != null;
        public override string TypeName => Value == null ? "Null" : Value.GetType().Name;
        public override string TypeDescription => "A wrapped object";
        public override IGH_Goo Duplicate() => new GH_ObjectWrapper(Value);
        public override string ToString() => Value == null ? "Null" : Value.ToString();
    }
}

// Stand-in for the host's parameter types: written for this project, not the host's code.
using System;
using System.Collections.Generic;
using Grasshopper.Kernel.Types;

namespace Grasshopper.Kernel.Parameters
{
    public class Param_GenericObject : GH_PersistentParam<IGH_Goo>
    {
        public Param_GenericObject() : base("Generic Data", "Gen", "Contains a collection of generic data", "Params", "Primitive") { }
        public override Guid ComponentGuid { get { return new Guid("98502e01-ded5-5871-bba3-353a244349e8"); } }
    }

    public class Param_Boolean : GH_PersistentParam<GH_Boolean>
    {
        public Param_Boolean() : base("Boolean", "Bool", "Contains a collection of boolean values", "Params", "Primitive") { }
        public override Guid ComponentGuid { get { return new Guid("0cb16ef4-3efd-58c9-81cc-e17f0c25f363"); } }
    }

    public class Param_Integer : GH_PersistentParam<GH_Integer>
    {
        public Param_Integer() : base("Integer", "Int", "Contains a collection of integer numbers", "Params", "Primitive") { }
        public override Guid ComponentGuid { get { return new Guid("12635879-029a-5ed1-b180-ea2633052c39"); } }
        internal readonly List<KeyValuePair<string, int>> NamedValues = new List<KeyValuePair<string, int>>();

        /// <summary>
        /// In this stub the pair is only stored in NamedValues. In the host, named values are
        /// offered as choices in the param's menu.
        /// </summary>
        public void AddNamedValue(string name, int value)
        {
            NamedValues.Add(new KeyValuePair<string, int>(name, value));
        }

    }

    public class Param_Number : GH_PersistentParam<GH_Number>
    {
        public Param_Number() : base("Number", "Num", "Contains a collection of floating point numbers", "Params", "Primitive") { }
        public override Guid ComponentGuid { get { return new Guid("3abeac68-4338-5b3e-bb96-56dbe637c94b"); } }
    }

    public class Param_String : GH_PersistentParam<GH_String>
    {
        public Param_String() : base("Text", "Txt", "Contains a collection of text fragments", "Params", "Primitive") { }
        public override Guid ComponentGuid { get { return new Guid("c1b71f2b-b8bf-5717-b68f-8adf84be33df"); } }
    }

    public class Param_Colour : GH_PersistentParam<GH_Colour>
    {
        public Param_Colour() : base("Colour", "Col", "Contains a collection of colours", "Params", "Primitive") { }
        public override Guid ComponentGuid { get { return new Guid("fcd744a5-8cb8-57eb-98c1-3589150a3930"); } }
    }

    /// <summary>
    /// Here this derives from the plain persistent param, so there is no viewport preview or
    /// baking. The host's point param (like its curve, plane and rectangle params) is a geometry
    /// param with both.
    /// </summary>
    public class Param_Point : GH_PersistentParam<GH_Point>
    {
        public Param_Point() : base("Point", "Pt", "Contains a collection of points", "Params", "Primitive") { }
        public override Guid ComponentGuid { get { return new Guid("a6839d13-a4e9-5c7a-aad2-8d98d5f4903b"); } }
    }

    public class Param_Interval : GH_PersistentParam<GH_Interval>
    {
        public Param_Interval() : base("Domain", "Dom", "Contains a collection of domains", "Params", "Primitive") { }
        public override Guid ComponentGuid { get { return new Guid("f1ab2702-a7a3-56ef-8913-b2e10076bc0b"); } }
    }

    public class Param_Plane : GH_PersistentParam<GH_Plane>
    {
        public Param_Plane() : base("Plane", "Pln", "Contains a collection of planes", "Params", "Primitive") { }
        public override Guid ComponentGuid { get { return new Guid("99db3811-2aa4-58bd-a454-fcc52502c49c"); } }
    }

    public class Param_Rectangle : GH_PersistentParam<GH_Rectangle>
    {
        public Param_Rectangle() : base("Rectangle", "Rec", "Contains a collection of rectangles", "Params", "Primitive") { }
        public override Guid ComponentGuid { get { return new Guid("9a458edd-6f28-5497-9ace-273eb7762d6a"); } }
    }

    public class Param_Curve : GH_PersistentParam<GH_Curve>
    {
        public Param_Curve() : base("Curve", "Crv", "Contains a collection of curves", "Params", "Primitive") { }
        public override Guid ComponentGuid { get { return new Guid("b300da92-6357-5575-87b5-6a37b3e2593c"); } }
    }

    public class Param_Guid : GH_PersistentParam<GH_Guid>
    {
        public Param_Guid() : base("Guid", "ID", "Contains a collection of guids", "Params", "Primitive") { }
        public override Guid ComponentGuid { get { return new Guid("c2a643d0-769d-5736-8d01-2c5f5f2a746d"); } }
    }

}

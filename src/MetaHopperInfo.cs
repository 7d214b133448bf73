/*
 * Supplies the fixed plugin metadata Grasshopper reads for this assembly: name, description,
 * author details, icon, version string and identifier.
 */
using System;

using Grasshopper;
using Grasshopper.Kernel;
using Rhino.Geometry;

namespace MetaHopper
{
    public class MetaHopperInfo : GH_AssemblyInfo
    {
        public override string Name
        {
            get
            {
                return "MetaHopper";
            }
        }

        public override string Description
        {
            get
            {
                return "A library for manipulating Grasshopper directly";
            }
        }

        public override string AssemblyName
        {
            get
            {
                return "MetaHopper";
            }
        }

        public override string AuthorContact
        {
            get
            {
                return "author@contact.example";
            }
        }
        public override string AuthorName
        {
            get
            {
                return "Example Author";
            }
        }

        public override System.Drawing.Bitmap AssemblyIcon
        {
            get
            {
                return MetaHopper.Properties.Resources.Metahopper24;
            }
        }

        public override string AssemblyVersion
        {
            get
            {
                // A literal, not read from the assembly's own attributes, so it has to be edited
                // by hand.
                return "1.2.4";
            }
        }

        public override Guid Id
        {
            get
            {
                // Identifies the plugin assembly to Grasshopper; changing it makes the assembly
                // count as a different plugin.
                return new Guid("a5058970-b442-4922-91a1-9f0f715c9c46");
            }
        }
    }
}

/*
 * Lets Grasshopper replace an outdated component, identified by UpgradeFrom, with the component
 * identified by UpgradeTo. Targets that are not components return null and are left unchanged.
 */
using System;

using Grasshopper.Kernel;

namespace MetaHopper
{
    public class WrapNUpgrader : IGH_UpgradeObject
    {
        public IGH_DocumentObject Upgrade(IGH_DocumentObject target, GH_Document document)
        {
            var old = target as IGH_Component;
            if (old == null)
                return null;
            return GH_UpgradeUtil.SwapComponents(old, UpgradeTo);
        }

        public DateTime Version
        {
            get { return new DateTime(2019, 11, 13); }
        }

        public Guid UpgradeFrom
        {
            get { return new Guid("{DEB89CD3-B685-45B1-BE1F-16BBFF6BA0C6}"); }
        }

        public Guid UpgradeTo
        {
            get { return new Guid("C3999D41-E840-43DD-A900-79446F43A992"); }
        }
    }
}

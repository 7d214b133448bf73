/*
 * Lets Grasshopper replace an outdated component, identified by UpgradeFrom, with the component
 * identified by UpgradeTo. Targets that are not components return null and are left unchanged.
 */
using System;

using Grasshopper.Kernel;

namespace MetaHopper
{
    public class WrapListUpgrader : IGH_UpgradeObject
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
            get { return new Guid("{2f8e9d7c-7529-401a-8c77-3cfea6f10cb8}"); }
        }

        public Guid UpgradeTo
        {
            get { return new Guid("FE9A95EE-6453-454B-8FC6-7EF04CFBED05"); }
        }
    }
}

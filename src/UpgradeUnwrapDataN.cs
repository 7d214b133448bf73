/*
 * Registers an upgrade that replaces a component with the older id by the UnwrapDataN component,
 * whose ComponentGuid equals UpgradeTo.
 */
using System;
using Grasshopper.Kernel;

namespace MetaHopper
{
    public class UpgradeUnwrapDataN : IGH_UpgradeObject
    {
        public System.DateTime Version
        {
            get
            {
                return new System.DateTime(2017, 8, 9);
            }
        }

        public Guid UpgradeFrom
        {
            get
            {
                return new Guid("{530E65B2-2F54-4778-A944-439F1823953A}");
            }
        }

        public Guid UpgradeTo
        {
            get
            {
                return new Guid("{C44A44D2-C60C-4B8F-9962-AF57573CE260}");
            }
        }

        public IGH_DocumentObject Upgrade(IGH_DocumentObject target, GH_Document document)
        {
            var t = target as IGH_Component;

            // The target is cast to a component and passed to the library swap, which puts the
            // component with the UpgradeTo id in its place.
            return GH_UpgradeUtil.SwapComponents(t, UpgradeTo, true);
        }
    }
}

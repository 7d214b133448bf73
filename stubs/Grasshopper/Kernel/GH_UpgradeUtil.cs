// Stand-in for the host's upgrade helpers: written for this project, not the host's code.
using System;
using System.Linq;

namespace Grasshopper.Kernel
{
    public static class GH_UpgradeUtil
    {
        /// <summary>
        /// Puts a new component of the given id in place of the old one: same pivot and nickname,
        /// the wires of matching inputs and outputs moved over. Returns the new component.
        /// </summary>
        public static IGH_Component SwapComponents(IGH_Component oldComponent, Guid newId, bool keepWires = true)
        {
            var doc = oldComponent.OnPingDocument();
            var newComponent = Instances.ComponentServer.EmitObject(newId) as IGH_Component;
            if (doc == null || newComponent == null) return null;
            newComponent.Attributes.Pivot = oldComponent.Attributes.Pivot;
            newComponent.NickName = oldComponent.NickName;
            doc.AddObject(newComponent, false, doc.Objects.IndexOf(oldComponent));
            int inputs = Math.Min(oldComponent.Params.Input.Count, newComponent.Params.Input.Count);
            for (int i = 0; i < inputs; i++)
                MigrateSources(oldComponent.Params.Input[i], newComponent.Params.Input[i]);
            int outputs = Math.Min(oldComponent.Params.Output.Count, newComponent.Params.Output.Count);
            for (int i = 0; i < outputs; i++)
                MigrateRecipients(oldComponent.Params.Output[i], newComponent.Params.Output[i]);
            doc.RemoveObject(oldComponent, false);
            newComponent.Attributes.ExpireLayout();
            return newComponent;
        }

        /// <summary>Moves every source of one param to another.</summary>
        public static void MigrateSources(IGH_Param from, IGH_Param to)
        {
            foreach (var source in from.Sources.ToList())
            {
                to.AddSource(source);
                from.RemoveSource(source);
            }
        }

        /// <summary>Makes every recipient of one param take its data from another.</summary>
        public static void MigrateRecipients(IGH_Param from, IGH_Param to)
        {
            foreach (var recipient in from.Recipients.ToList())
            {
                recipient.RemoveSource(from);
                recipient.AddSource(to);
            }
        }
    }
}

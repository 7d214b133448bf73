using System;
using System.Collections.Generic;
using System.Linq;
using GH_IO.Serialization;
using Grasshopper;
using Grasshopper.Kernel;

namespace MetaHopper
{
    /// <summary>
    /// Base class for components that carry the select button. The button stores the canvas
    /// selection: active objects in ActiveObjects, the others in InactiveObjects.
    /// </summary>
    public abstract class MH_SelectButtonComponent : GH_Component
    {
        private List<IGH_ActiveObject> activeObjects = new List<IGH_ActiveObject>();
        private List<IGH_DocumentObject> inactiveObjects = new List<IGH_DocumentObject>();
        // Instance ids read from a file, resolved once the document holds every object.
        private List<Guid> pendingActive;
        private List<Guid> pendingInactive;

        public MH_SelectButtonComponent(string name, string nickname, string description, string category, string subcategory) :
            base(name, nickname, description, category, subcategory)
        {
        }

        public List<IGH_ActiveObject> ActiveObjects
        {
            get
            {
                ResolvePending();
                return activeObjects;
            }
        }

        public List<IGH_DocumentObject> InactiveObjects
        {
            get
            {
                ResolvePending();
                return inactiveObjects;
            }
        }

        public override void CreateAttributes()
        {
            // Replaces the default attributes with the ones that draw the Select strip.
            m_attributes = new MH_ButtonObject_Attributes(this);
        }

        /// <summary>
        /// Replaces both lists with the document's selected objects that pass isValidObject.
        /// </summary>
        public virtual void UpdateSelection()
        {
            var selected = OnPingDocument().SelectedObjects().Where(o => isValidObject(o)).ToList();
            pendingActive = null;
            pendingInactive = null;
            activeObjects.Clear();
            activeObjects.AddRange(selected.OfType<IGH_ActiveObject>());
            inactiveObjects.Clear();
            inactiveObjects.AddRange(selected.Where(o => !(o is IGH_ActiveObject)));
        }

        /// <summary>
        /// Makes the canvas selection exactly the stored objects.
        /// </summary>
        public void SelectSelected()
        {
            OnPingDocument().DeselectAll();
            foreach (var o in ActiveObjects.Cast<IGH_DocumentObject>().Concat(InactiveObjects))
                o.Attributes.Selected = true;
            Instances.RedrawAll();
        }

        /// <summary>
        /// True by default; subclasses narrow the objects the button accepts.
        /// </summary>
        public virtual bool isValidObject(object o)
        {
            return true;
        }

        public override bool Write(GH_IWriter writer)
        {
            // Both lists are kept by instance id.
            writer.SetInt32("ActiveCount", ActiveObjects.Count);
            for (int i = 0; i < ActiveObjects.Count; i++)
                writer.SetGuid("ActiveObject", i, ActiveObjects[i].InstanceGuid);
            writer.SetInt32("InactiveCount", InactiveObjects.Count);
            for (int i = 0; i < InactiveObjects.Count; i++)
                writer.SetGuid("InactiveObject", i, InactiveObjects[i].InstanceGuid);
            return base.Write(writer);
        }

        public override bool Read(GH_IReader reader)
        {
            int active = 0, inactive = 0;
            reader.TryGetInt32("ActiveCount", ref active);
            reader.TryGetInt32("InactiveCount", ref inactive);
            pendingActive = Enumerable.Range(0, active).Select(i => reader.GetGuid("ActiveObject", i)).ToList();
            pendingInactive = Enumerable.Range(0, inactive).Select(i => reader.GetGuid("InactiveObject", i)).ToList();
            return base.Read(reader);
        }

        private void ResolvePending()
        {
            var doc = OnPingDocument();
            if (pendingActive == null || doc == null)
                return;
            activeObjects.Clear();
            activeObjects.AddRange(doc.Objects.OfType<IGH_ActiveObject>().Where(o => pendingActive.Contains(o.InstanceGuid)));
            inactiveObjects.Clear();
            inactiveObjects.AddRange(doc.Objects.Where(o => pendingInactive.Contains(o.InstanceGuid)));
            pendingActive = null;
            pendingInactive = null;
        }
    }
}

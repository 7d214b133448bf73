/*
 * Abstract component base whose one addition is giving subclasses
 * MH_UpdateButtonComponent_Attributes in place of the default attributes; subclasses still supply
 * their inputs, outputs and SolveInstance.
 */
using Grasshopper.Kernel;
using Grasshopper.GUI.Canvas;
using Grasshopper.GUI;
using Grasshopper.Kernel.Attributes;
using Grasshopper;
using System.Windows.Forms;

namespace MetaHopper
{
    public abstract class MH_UpdateButtonComponent : GH_Component
    {
        public MH_UpdateButtonComponent(string name, string nickname, string description, string category, string subcategory) : 
            base(name, nickname, description, category, subcategory){
        }

        public override void CreateAttributes()
        {
            // Replaces the attributes Grasshopper would otherwise create, so every subclass shows
            // the same custom attributes.
            m_attributes = new MH_UpdateButtonComponent_Attributes(this);
        }

        protected override abstract void RegisterInputParams(GH_InputParamManager pManager);
        protected override abstract void RegisterOutputParams(GH_OutputParamManager pManager);
        protected override abstract void SolveInstance(IGH_DataAccess DA);
    }
}

using Grasshopper.Kernel.Types;

namespace MetaHopper
{
    public partial class SetObjectValue
    {
        /// <summary>
        /// A goo becomes its plain value; anything else stays as it is.
        /// </summary>
        private object GetValueFromGHType(object value)
        {
            var goo = value as IGH_Goo;
            return goo == null ? value : goo.ScriptVariable();
        }
    }
}

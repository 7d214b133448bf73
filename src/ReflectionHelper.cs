using System.Reflection;

namespace MetaHopper
{
    /// <summary>
    /// Reads and writes members by name, public or not, for objects whose members are not exposed.
    /// </summary>
    public static class ReflectionHelper
    {
        const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        public static object GetPropertyValue(this object obj, string name)
        {
            return obj.GetType().GetProperty(name, AnyInstance).GetValue(obj, null);
        }

        public static void SetPropertyValue(object obj, string name, object value)
        {
            obj.GetType().GetProperty(name, AnyInstance).SetValue(obj, value, null);
        }

        /// <summary>
        /// A non-public instance field of the object's own type.
        /// </summary>
        public static object GetFieldValue(object obj, string name)
        {
            var field = obj.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic);
            return field == null ? null : field.GetValue(obj);
        }
    }
}

// Stand-in for the host's data types: written for this project, not the host's code.
using System;
using System.Drawing;
using System.Globalization;

namespace Grasshopper.Kernel.Types
{
    /// <summary>The one conversion routine: reading inputs as a type, and wrapping outputs as goo.</summary>
    public static class GH_GooConvert
    {
        private static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        /// <summary>Reads a goo (or any object) as the type <paramref name="target"/>.</summary>
        public static bool TryRead(object source, Type target, out object result)
        {
            result = null;
            if (source == null || target == null) return false;
            if (target.IsInstanceOfType(source)) { result = source; return true; }

            object plain = Plain(source);
            if (plain == null) return false;
            if (target.IsInstanceOfType(plain)) { result = plain; return true; }

            if (typeof(IGH_Goo).IsAssignableFrom(target))
            {
                bool ok = TryWrap(source, target, out var goo);
                result = goo;
                return ok;
            }

            try { return TryConvertPlain(plain, target, out result); }
            catch (Exception e) when (e is OverflowException || e is FormatException || e is InvalidCastException)
            {
                result = null;
                return false;
            }
        }

        /// <summary>Turns a value into the goo type <paramref name="gooType"/> (IGH_Goo itself, or a concrete goo type).</summary>
        public static bool TryWrap(object value, Type gooType, out IGH_Goo result)
        {
            result = null;
            if (value == null || gooType == null) return false;

            if (gooType == typeof(IGH_Goo) || gooType == typeof(GH_ObjectWrapper))
            {
                result = value as IGH_Goo ?? new GH_ObjectWrapper(value);
                return true;
            }
            if (gooType.IsInstanceOfType(value)) { result = (IGH_Goo)value; return true; }
            if (!typeof(IGH_Goo).IsAssignableFrom(gooType)) return false;

            object plain = Plain(value);
            if (plain == null) return false;

            if (gooType == typeof(GH_String))
            {
                result = new GH_String(ToText(plain));
                return true;
            }

            // Any other concrete goo: find T of GH_Goo<T>, read the plain value as T, and construct the goo from it.
            Type valueType = GooValueType(gooType);
            if (valueType == null || gooType.IsAbstract) return false;
            var ctor = gooType.GetConstructor(new[] { valueType });
            if (ctor == null) return false;
            if (!TryRead(plain, valueType, out object converted)) return false;
            result = (IGH_Goo)ctor.Invoke(new[] { converted });
            return true;
        }

        private static object Plain(object source) => source is IGH_Goo goo ? goo.ScriptVariable() : source;

        private static Type GooValueType(Type gooType)
        {
            for (Type t = gooType; t != null; t = t.BaseType)
                if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(GH_Goo<>))
                    return t.GetGenericArguments()[0];
            return null;
        }

        private static string ToText(object plain) => Convert.ToString(plain, Inv);

        private static bool IsNumber(object o)
        {
            switch (Type.GetTypeCode(o.GetType()))
            {
                case TypeCode.Byte: case TypeCode.SByte:
                case TypeCode.Int16: case TypeCode.UInt16:
                case TypeCode.Int32: case TypeCode.UInt32:
                case TypeCode.Int64: case TypeCode.UInt64:
                case TypeCode.Single: case TypeCode.Double: case TypeCode.Decimal:
                    return !o.GetType().IsEnum;
                default:
                    return false;
            }
        }

        private static bool TryConvertPlain(object plain, Type target, out object result)
        {
            result = null;
            string text = plain as string;

            if (target == typeof(string)) { result = ToText(plain); return true; }

            if (target == typeof(int))
            {
                if (IsNumber(plain) || plain is bool) { result = Convert.ToInt32(plain, Inv); return true; }
                if (text != null)
                {
                    if (int.TryParse(text.Trim(), NumberStyles.Integer, Inv, out int i)) { result = i; return true; }
                    if (double.TryParse(text.Trim(), NumberStyles.Float, Inv, out double d)) { result = Convert.ToInt32(d); return true; }
                }
                return false;
            }

            if (target == typeof(double))
            {
                if (IsNumber(plain) || plain is bool) { result = Convert.ToDouble(plain, Inv); return true; }
                if (text != null && double.TryParse(text.Trim(), NumberStyles.Float, Inv, out double d)) { result = d; return true; }
                return false;
            }

            if (target == typeof(decimal))
            {
                if (IsNumber(plain) || plain is bool) { result = Convert.ToDecimal(plain, Inv); return true; }
                if (text != null && decimal.TryParse(text.Trim(), NumberStyles.Float, Inv, out decimal m)) { result = m; return true; }
                return false;
            }

            if (target == typeof(bool))
            {
                if (IsNumber(plain)) { result = Convert.ToDouble(plain, Inv) != 0.0; return true; }
                if (text != null && bool.TryParse(text.Trim(), out bool b)) { result = b; return true; }
                return false;
            }

            if (target == typeof(Color))
            {
                if (text == null) return false;
                string[] parts = text.Split(',');
                if (parts.Length == 3)
                {
                    var rgb = new int[3];
                    for (int k = 0; k < 3; k++)
                        if (!int.TryParse(parts[k].Trim(), NumberStyles.Integer, Inv, out rgb[k]) || rgb[k] < 0 || rgb[k] > 255)
                            return false;
                    result = Color.FromArgb(rgb[0], rgb[1], rgb[2]);
                    return true;
                }
                var named = Color.FromName(text.Trim());
                if (!named.IsKnownColor) return false;
                result = named;
                return true;
            }

            if (target == typeof(Guid))
            {
                if (text != null && Guid.TryParse(text.Trim(), out Guid g)) { result = g; return true; }
                return false;
            }

            return false;
        }
    }
}

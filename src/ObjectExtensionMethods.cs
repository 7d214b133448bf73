/*
 * Reads and writes the user-facing value of a fixed set of Grasshopper special objects and
 * components. Each case is chosen by exact full type name, so subclasses fall to the default case.
 * Value lists are driven by reflection: items are looked up by name and then selected through the
 * list's own methods. Gradients travel as text, one "A,R,G,B,position" line per grip, and GetValue
 * and SetValue convert in each direction.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Collections;

using Rhino;

//Grasshopper
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;

using Rhino.Geometry;
using Rhino.Geometry.Collections;
using Rhino.Runtime;
using Grasshopper.Kernel.Types;
using System.Windows.Forms;
using System.Security.Cryptography;
using GH_IO.Serialization;
using Grasshopper.Kernel.Special;
using Grasshopper.Kernel.Components;
using GH_IO.Types;
using System.Windows;
using Grasshopper.GUI.Gradient;
using Grasshopper.Kernel.Graphs;

namespace MetaHopper
{
    public static class ObjectExtensionMethods
    {
        public static System.Drawing.PointF ToPointF(this Rhino.Geometry.Point3d p)
        {
            return new System.Drawing.PointF((float)p.X, (float)p.Y);
        }

        public static object GetValue(this Grasshopper.Kernel.IGH_DocumentObject o)
		{
			// Type.ToString gives the namespace-qualified name, which the case labels must match
			// exactly. Unlisted types return null.
			var typeName = o.GetType().ToString();

			switch (typeName) 
			{
				case "Grasshopper.Kernel.Special.GH_Scribble":
					{
						return (o as GH_Scribble).Text;
					}
				case "Grasshopper.Kernel.Special.GH_Panel":
					{
						return (o as GH_Panel).UserText;
					}
				case "Grasshopper.Kernel.Special.GH_NumberSlider":
					{
						return (o as GH_NumberSlider).CurrentValue;
					}
				case "Grasshopper.Kernel.Special.GH_ValueList":
					{
						// Only the first selected item's name is returned, even when several items
						// are selected.
						return (o as GH_ValueList).FirstSelectedItem.Name;
					}
				case "Grasshopper.Kernel.Special.GH_ColourSwatch":
					{
						return (o as GH_ColourSwatch).SwatchColour;
					}
				case "Grasshopper.Kernel.Special.GH_BooleanToggle":
					{
						return (o as GH_BooleanToggle).Value;
					}
				case "Grasshopper.Kernel.Special.GH_ButtonObject":
					{
						return (o as GH_ButtonObject).ButtonDown;
					}
				case "Grasshopper.Kernel.Special.GH_MultiDimensionalSlider":
					{
						return (o as GH_MultiDimensionalSlider).Value;
					}
				case "Grasshopper.Kernel.Special.GH_GraphMapper":
					{
						var graph = (o as GH_GraphMapper).Graph;
						// Each grip's X and Y become a control point of a Bezier curve, which is
						// returned as a NURBS curve.
						var points = graph.Grips.Select(g => new Point2d(g.Point.X, g.Point.Y));
						return new BezierCurve(points).ToNurbsCurve();
					}
				case "Grasshopper.Kernel.Components.GH_DataDamComponent":
					{
						// The data dam reports true when it is holding data back, which is the
						// negation of TransferPossible.
						return !(o as GH_DataDamComponent).TransferPossible;	
					}
				case "Grasshopper.Kernel.Special.GH_GradientControl":
					{
						return (o as GH_GradientControl).Gradient.ToGradientString();
					}
				default:
					return null;
			}
		}

		/// <summary>
		/// The counterpart of GetValue for the same exact types: the object takes the value and
		/// re-solves. Graph mappers and data dams are left as they are.
		/// </summary>
		public static void SetValue(this Grasshopper.Kernel.IGH_DocumentObject o, object value)
		{
			// A value of the wrong type makes an unboxing cast or a Convert call throw. Types with
			// no case, including graph mappers and data dams, are ignored.
			var typeName = o.GetType().ToString();

			switch (typeName)
			{
				case "Grasshopper.Kernel.Special.GH_Scribble":
					{
						(o as GH_Scribble).Text = value.ToString();
						o.Attributes.ExpireLayout();
						break;
					}
				case "Grasshopper.Kernel.Special.GH_Panel":
					{
						(o as GH_Panel).SetUserText(value.ToString());
						break;
					}
				case "Grasshopper.Kernel.Special.GH_NumberSlider":
					{
						(o as GH_NumberSlider).TrySetSliderValue(Convert.ToDecimal(value));
						break;
					}
				case "Grasshopper.Kernel.Special.GH_ValueList":
					{
						// Selects the item whose name is the value.
						SetList(o, new List<string>() { value.ToString() });
						break;
					}
				case "Grasshopper.Kernel.Special.GH_ColourSwatch":
					{
						(o as GH_ColourSwatch).SwatchColour = (System.Drawing.Color)value;
						(o as GH_ColourSwatch).ExpireSolution(true);
						break;
					}
				case "Grasshopper.Kernel.Special.GH_BooleanToggle":
					{
						(o as GH_BooleanToggle).Value = Convert.ToBoolean(value);
						(o as GH_BooleanToggle).ExpireSolution(true);
						break;
					}
				case "Grasshopper.Kernel.Special.GH_ButtonObject":
					{
						(o as GH_ButtonObject).ButtonDown = Convert.ToBoolean(value);
						(o as GH_ButtonObject).ExpireSolution(true);
						break;
					}
				case "Grasshopper.Kernel.Special.GH_MultiDimensionalSlider":
					{
						(o as GH_MultiDimensionalSlider).Value = (Point3d)value;
						(o as GH_MultiDimensionalSlider).ExpireSolution(true);
						break;
					}
				case "Grasshopper.Kernel.Special.GH_GradientControl":
					{
						(o as GH_GradientControl).Gradient = GradientFromString(value.ToString());
						(o as GH_GradientControl).ExpireSolution(true);
						break;
					}
				default:
					break;
			}
		}

		private static GH_Gradient GradientFromString(string gradientString)
		{
			var colors = new List<System.Drawing.Color>();
			var positions = new List<double>();

			// Splitting on each newline character leaves empty entries between "\r" and "\n", and
			// the check below skips them.
			foreach(var line in gradientString.Split(Environment.NewLine.ToCharArray()))
			{
				if(!string.IsNullOrEmpty(line) && !string.IsNullOrWhiteSpace(line))
				{
					try
					{
						var split = line.Split(',');
						// The field order A,R,G,B,position matches what ToGradientString writes. A
						// line with fewer than five fields, or a field that does not parse, is
						// skipped by the catch.
						var color = System.Drawing.Color.FromArgb(byte.Parse(split[0]), byte.Parse(split[1]), byte.Parse(split[2]), byte.Parse(split[3]));
						var position = double.Parse(split[4]);

						colors.Add(color);
						positions.Add(position);
					}
					catch
					{
						continue;
					}
				}
			}

			return new GH_Gradient(positions, colors);
		}

		/// <summary>
		/// Reads the gradient's private m_grips list and writes only each grip's left colour. For
		/// example, opaque red at 0.5 gives "255,255,0,0,0.5" followed by a newline. If the field
		/// cannot be read, the result is an empty string.
		/// </summary>
		private static string ToGradientString(this GH_Gradient gradient)
		{
			var s = "";

			var grips = ReflectionHelper.GetFieldValue(gradient, "m_grips") as List<GH_Grip>;

			if(grips == null)
				return "";

			foreach(var grip in grips)
			{
				var color = grip.ColourLeft;
				var position = grip.Parameter;

				s += $"{color.A},{color.R},{color.G},{color.B},{position}{Environment.NewLine}";
			}

			return s;
		}

		/// <summary>
		/// Selects item 0 and then toggles it, by reflection. Any exception, such as one from an
		/// empty list, is swallowed.
		/// </summary>
		private static void selNone(object o)
		{
			try
			{
				SelectItem(o, 0);
				ToggleItem(o, 0);
			}
			catch { }
		}

		private static void SelectItem(object ItemSelector, int item)
		{
			InvokeMethod(ItemSelector, "SelectItem", new List<object>() { item });
		}

		private static void ToggleItem(object ItemSelector, int item)
		{
			InvokeMethod(ItemSelector, "ToggleItem", new List<object>() { item });
		}

		/// <summary>
		/// Starts from selNone and then toggles each index in order.
		/// </summary>
		private static void SelList(object ItemSelector, IEnumerable<int> indices)
		{
			selNone(ItemSelector);

			foreach (int index in indices)
			{
				ToggleItem(ItemSelector, index);
			}
		}

		private static void SetList(object ItemSelector, List<string> namesToMatch)
		{
			SelList(ItemSelector, findMatchingIndices(ItemSelector, namesToMatch));
		}

		private static List<int> findMatchingIndices(object ItemSelector, List<string> namesToMatch)
		{
			var ids = new List<int>();
			var names = ItemNames(ItemSelector);

			foreach (var n in namesToMatch)
			{
				// IndexOf returns -1 for a name that is missing, and the first index when a name
				// appears more than once.
				ids.Add(names.IndexOf(n));
			}


			return ids;
		}

		/// <summary>
		/// Reads the ListItems property and then each item's Name property by reflection, keeping
		/// list order so that indices match.
		/// </summary>
		public static List<string> ItemNames(object ItemSelector)
		{
			var names = new List<string>();

			foreach(var item in GetPropValue(ItemSelector,"ListItems") as IEnumerable)
			{
				names.Add((string)GetPropValue(item, "Name"));
			}

			return names;
		}

		public static object GetPropValue(object src, string propName)
		{
			// GetProperty returns null for a missing public property, so the call then throws a
			// NullReferenceException.
			return src.GetType().GetProperty(propName).GetValue(src, null);
		}

		private static void InvokeMethod(object o, string methodName, List<object> args)
		{
			// GetMethod finds a public method by name only. The arguments must match its
			// parameters in number and type.
			o.GetType().GetMethod(methodName).Invoke(o, args.ToArray());
		}
	}
}

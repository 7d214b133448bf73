/*
 * Wraps a list of arbitrary objects, with an optional name, as one value so a whole list can
 * travel through Grasshopper as a single item. DataWrapper holds the list, and DataWrapper_Goo
 * lets it flow through parameters as goo.
 */
using Grasshopper.Kernel.Types;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MetaHopper
{
	public class DataWrapper
	{
		private List<object> list;

		public List<object> Values { get { return list; } }
		public string Name { get; set; }

		public DataWrapper()
		{
			list = new List<object>();
		}
		/// <summary>
		/// Copies each item into a new list, so later changes to the source collection don't reach
		/// the wrapper.
		/// </summary>
		public DataWrapper(System.Collections.IEnumerable items)
		{
			list = new List<object>();
			foreach (object o in items)
			{
				list.Add(o);
			}
		}
		/// <summary>
		/// Keeps the given list itself rather than a copy, so changes through either reference are
		/// seen by both; Values returns that same list.
		/// </summary>
		public DataWrapper(List<object> items)
		{
			list = items;
		}

		/// <summary>
		/// A named wrapper of three items shows as "Points (N=3)", an unnamed one as "DataWrapper
		/// containing 3 items".
		/// </summary>
		public override string ToString()
		{
			if (list == null)
				return "Null DataWrapper";
			else
			{
				if (string.IsNullOrEmpty(Name))
					return string.Format("DataWrapper containing {0} items", list.Count);
				else
					return string.Format("{0} (N={1})", Name, list.Count);
			}
		}
	}
	public class DataWrapper_Goo : GH_Goo<DataWrapper>
	{
		private DataWrapper _value;
		public DataWrapper_Goo(DataWrapper d)
			: base()
		{
			_value = d;
		}
		public DataWrapper_Goo(System.Collections.IEnumerable list)
		{
			_value = new DataWrapper(list);
		}
		public override DataWrapper Value
		{
			get
			{
				return _value;
			}
			set
			{
				_value = value;
			}
		}
		/// <summary>
		/// The duplicate refers to the same DataWrapper, so the list is shared rather than copied.
		/// </summary>
		public override IGH_Goo Duplicate()
		{
			return new DataWrapper_Goo(_value);
		}
		public override string ToString()
		{
			return _value.ToString();
		}
		public override bool IsValid
		{
			get { return true; }
		}
		public override string TypeName
		{
			get { return "DataWrapper"; }
		}
		public override string TypeDescription
		{
			get { return "MetaHopper Data Wrapper"; }
		}
	}
}

// Stand-in for the host's archive library (GH_IO): written for this project, not the host's code.
using System;
using System.Collections.Generic;
using System.Drawing;
using GH_IO.Types;

namespace GH_IO.Serialization
{
	/// <summary>A named, optionally indexed chunk of items and sub-chunks, kept in insertion order.</summary>
	public class GH_Chunk : GH_IReader, GH_IWriter
	{
		private readonly List<GH_Item> _items = new List<GH_Item>();
		private readonly List<GH_Chunk> _chunks = new List<GH_Chunk>();

		public GH_Chunk(string name) : this(name, -1) { }

		public GH_Chunk(string name, int index)
		{
			if (name == null) throw new ArgumentNullException(nameof(name));
			ChunkName = name;
			ChunkIndex = index;
		}

		public string ChunkName { get; }
		public int ChunkIndex { get; }
		public int ItemCount { get { return _items.Count; } }
		public int ChunkCount { get { return _chunks.Count; } }
		public List<GH_IReader> Chunks { get { return new List<GH_IReader>(_chunks); } }
		public List<GH_Item> Items { get { return new List<GH_Item>(_items); } }

		internal List<GH_Item> ItemList { get { return _items; } }
		internal List<GH_Chunk> ChunkList { get { return _chunks; } }

		public override string ToString()
		{
			return ChunkIndex < 0 ? ChunkName : ChunkName + "(" + ChunkIndex + ")";
		}

		// ---- lookup ----

		private GH_Item FindItem(string name, int index)
		{
			foreach (var item in _items)
				if (item.Index == index && item.Name == name) return item;
			return null;
		}

		public bool ItemExists(string name) { return FindItem(name, -1) != null; }
		public bool ItemExists(string name, int index) { return FindItem(name, index) != null; }
		public bool ChunkExists(string name) { return FindChunk(name, -1) != null; }
		public bool ChunkExists(string name, int index) { return FindChunk(name, index) != null; }

		public GH_IReader FindChunk(string name) { return FindChunk(name, -1); }

		public GH_IReader FindChunk(string name, int index)
		{
			foreach (var chunk in _chunks)
				if (chunk.ChunkIndex == index && chunk.ChunkName == name) return chunk;
			return null;
		}

		// ---- writing ----

		internal void AddItem(GH_Item item)
		{
			for (int i = 0; i < _items.Count; i++)
			{
				if (_items[i].Index == item.Index && _items[i].Name == item.Name)
				{
					_items[i] = item;
					return;
				}
			}
			_items.Add(item);
		}

		internal void AddChunk(GH_Chunk chunk) { _chunks.Add(chunk); }

		private void Set(string name, int index, int code, object value)
		{
			if (name == null) throw new ArgumentNullException(nameof(name));
			AddItem(new GH_Item(name, index, code, value));
		}

		public void SetBoolean(string name, bool value) { Set(name, -1, GH_Item.BooleanCode, value); }
		public void SetBoolean(string name, int index, bool value) { Set(name, index, GH_Item.BooleanCode, value); }
		public void SetInt32(string name, int value) { Set(name, -1, GH_Item.Int32Code, value); }
		public void SetInt32(string name, int index, int value) { Set(name, index, GH_Item.Int32Code, value); }
		public void SetSingle(string name, float value) { Set(name, -1, GH_Item.SingleCode, value); }
		public void SetSingle(string name, int index, float value) { Set(name, index, GH_Item.SingleCode, value); }
		public void SetDouble(string name, double value) { Set(name, -1, GH_Item.DoubleCode, value); }
		public void SetDouble(string name, int index, double value) { Set(name, index, GH_Item.DoubleCode, value); }
		public void SetDate(string name, DateTime value) { Set(name, -1, GH_Item.DateCode, value); }
		public void SetDate(string name, int index, DateTime value) { Set(name, index, GH_Item.DateCode, value); }
		public void SetGuid(string name, Guid value) { Set(name, -1, GH_Item.GuidCode, value); }
		public void SetGuid(string name, int index, Guid value) { Set(name, index, GH_Item.GuidCode, value); }
		public void SetString(string name, string value) { Set(name, -1, GH_Item.StringCode, value ?? ""); }
		public void SetString(string name, int index, string value) { Set(name, index, GH_Item.StringCode, value ?? ""); }
		public void SetDrawingPoint(string name, Point value) { Set(name, -1, GH_Item.PointCode, value); }
		public void SetDrawingPoint(string name, int index, Point value) { Set(name, index, GH_Item.PointCode, value); }
		public void SetDrawingPointF(string name, PointF value) { Set(name, -1, GH_Item.PointFCode, value); }
		public void SetDrawingPointF(string name, int index, PointF value) { Set(name, index, GH_Item.PointFCode, value); }
		public void SetDrawingRectangleF(string name, RectangleF value) { Set(name, -1, GH_Item.RectangleFCode, value); }
		public void SetDrawingRectangleF(string name, int index, RectangleF value) { Set(name, index, GH_Item.RectangleFCode, value); }
		public void SetDrawingColor(string name, Color value) { Set(name, -1, GH_Item.ColorCode, Color.FromArgb(value.ToArgb())); }
		public void SetDrawingColor(string name, int index, Color value) { Set(name, index, GH_Item.ColorCode, Color.FromArgb(value.ToArgb())); }
		public void SetDrawingBitmap(string name, Bitmap value) { SetDrawingBitmap(name, -1, value); }

		public void SetDrawingBitmap(string name, int index, Bitmap value)
		{
			if (value == null) throw new ArgumentNullException(nameof(value));
			Set(name, index, GH_Item.BitmapCode, value);
		}

		public void SetVersion(string name, GH_Version value) { Set(name, -1, GH_Item.VersionCode, value); }
		public void SetVersion(string name, int index, GH_Version value) { Set(name, index, GH_Item.VersionCode, value); }
		public void SetVersion(string name, int major, int minor, int revision) { SetVersion(name, -1, new GH_Version(major, minor, revision)); }
		public void SetVersion(string name, int index, int major, int minor, int revision) { SetVersion(name, index, new GH_Version(major, minor, revision)); }

		public GH_IWriter CreateChunk(string name) { return CreateChunk(name, -1); }

		public GH_IWriter CreateChunk(string name, int index)
		{
			var chunk = new GH_Chunk(name, index);
			_chunks.Add(chunk);
			return chunk;
		}

		// ---- reading ----

		private T Get<T>(string name, int index, int code)
		{
			var item = FindItem(name, index);
			var label = index < 0 ? name : name + "(" + index + ")";
			if (item == null)
				throw new KeyNotFoundException("Item '" + label + "' does not exist in chunk '" + this + "'.");
			if (item.TypeCode != code)
				throw new InvalidCastException("Item '" + label + "' in chunk '" + this + "' has type code " + item.TypeCode + ", not " + code + ".");
			return (T)item.Value;
		}

		public bool GetBoolean(string name) { return Get<bool>(name, -1, GH_Item.BooleanCode); }
		public bool GetBoolean(string name, int index) { return Get<bool>(name, index, GH_Item.BooleanCode); }
		public int GetInt32(string name) { return Get<int>(name, -1, GH_Item.Int32Code); }
		public int GetInt32(string name, int index) { return Get<int>(name, index, GH_Item.Int32Code); }
		public float GetSingle(string name) { return Get<float>(name, -1, GH_Item.SingleCode); }
		public float GetSingle(string name, int index) { return Get<float>(name, index, GH_Item.SingleCode); }
		public double GetDouble(string name) { return Get<double>(name, -1, GH_Item.DoubleCode); }
		public double GetDouble(string name, int index) { return Get<double>(name, index, GH_Item.DoubleCode); }
		public DateTime GetDate(string name) { return Get<DateTime>(name, -1, GH_Item.DateCode); }
		public DateTime GetDate(string name, int index) { return Get<DateTime>(name, index, GH_Item.DateCode); }
		public Guid GetGuid(string name) { return Get<Guid>(name, -1, GH_Item.GuidCode); }
		public Guid GetGuid(string name, int index) { return Get<Guid>(name, index, GH_Item.GuidCode); }
		public string GetString(string name) { return Get<string>(name, -1, GH_Item.StringCode); }
		public string GetString(string name, int index) { return Get<string>(name, index, GH_Item.StringCode); }
		public Point GetDrawingPoint(string name) { return Get<Point>(name, -1, GH_Item.PointCode); }
		public Point GetDrawingPoint(string name, int index) { return Get<Point>(name, index, GH_Item.PointCode); }
		public PointF GetDrawingPointF(string name) { return Get<PointF>(name, -1, GH_Item.PointFCode); }
		public PointF GetDrawingPointF(string name, int index) { return Get<PointF>(name, index, GH_Item.PointFCode); }
		public RectangleF GetDrawingRectangleF(string name) { return Get<RectangleF>(name, -1, GH_Item.RectangleFCode); }
		public RectangleF GetDrawingRectangleF(string name, int index) { return Get<RectangleF>(name, index, GH_Item.RectangleFCode); }
		public Color GetDrawingColor(string name) { return Get<Color>(name, -1, GH_Item.ColorCode); }
		public Color GetDrawingColor(string name, int index) { return Get<Color>(name, index, GH_Item.ColorCode); }
		public Bitmap GetDrawingBitmap(string name) { return Get<Bitmap>(name, -1, GH_Item.BitmapCode); }
		public Bitmap GetDrawingBitmap(string name, int index) { return Get<Bitmap>(name, index, GH_Item.BitmapCode); }
		public GH_Version GetVersion(string name) { return Get<GH_Version>(name, -1, GH_Item.VersionCode); }
		public GH_Version GetVersion(string name, int index) { return Get<GH_Version>(name, index, GH_Item.VersionCode); }

		private bool TryGet<T>(string name, int code, ref T value)
		{
			var item = FindItem(name, -1);
			if (item == null || item.TypeCode != code) return false;
			value = (T)item.Value;
			return true;
		}

		public bool TryGetBoolean(string name, ref bool value) { return TryGet(name, GH_Item.BooleanCode, ref value); }
		public bool TryGetInt32(string name, ref int value) { return TryGet(name, GH_Item.Int32Code, ref value); }
		public bool TryGetDouble(string name, ref double value) { return TryGet(name, GH_Item.DoubleCode, ref value); }
		public bool TryGetString(string name, ref string value) { return TryGet(name, GH_Item.StringCode, ref value); }
	}
}

// Stand-in for the host's archive library (GH_IO): written for this project, not the host's code.
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Xml;
using GH_IO.Types;

namespace GH_IO.Serialization
{
	/// <summary>A tree of chunks under a root chunk named "Root", stored as deflated binary or as XML.</summary>
	public class GH_Archive
	{
		private static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

		private GH_Chunk _root = new GH_Chunk("Root");

		public GH_Archive() { }

		public GH_Chunk GetRootNode { get { return _root; } }

		public GH_IWriter CreateTopLevelNode(string name) { return _root.CreateChunk(name); }

		// ================= files =================

		public bool ReadFromFile(string path)
		{
			try
			{
				if (IsXmlPath(path)) return Deserialize_Xml(File.ReadAllText(path, Encoding.UTF8));
				return Deserialize_Binary(File.ReadAllBytes(path));
			}
			catch (Exception) { return false; }
		}

		/// <summary>Writes XML for a ".ghx" path, binary otherwise. createBackup is ignored.</summary>
		public bool WriteToFile(string path, bool overwrite, bool createBackup)
		{
			try
			{
				if (!overwrite && File.Exists(path)) return false;
				if (IsXmlPath(path)) File.WriteAllText(path, Serialize_Xml(), new UTF8Encoding(false));
				else File.WriteAllBytes(path, Serialize_Binary());
				return true;
			}
			catch (Exception) { return false; }
		}

		private static bool IsXmlPath(string path)
		{
			return string.Equals(Path.GetExtension(path), ".ghx", StringComparison.OrdinalIgnoreCase);
		}

		// ================= binary =================

		public byte[] Serialize_Binary()
		{
			using (var output = new MemoryStream())
			{
				using (var deflate = new DeflateStream(output, CompressionMode.Compress, true))
				using (var writer = new BinaryWriter(deflate, new UTF8Encoding(false)))
					WriteChunk(writer, _root);
				return output.ToArray();
			}
		}

		public bool Deserialize_Binary(byte[] data)
		{
			if (data == null) return false;
			try
			{
				using (var deflate = new DeflateStream(new MemoryStream(data), CompressionMode.Decompress))
				using (var reader = new BinaryReader(deflate, new UTF8Encoding(false, true)))
					_root = ReadChunk(reader);
				return true;
			}
			catch (Exception) { return false; }
		}

		private static void WriteChunk(BinaryWriter w, GH_Chunk chunk)
		{
			w.Write(chunk.ChunkName);
			w.Write(chunk.ChunkIndex);
			w.Write(chunk.ItemList.Count);
			w.Write(chunk.ChunkList.Count);
			foreach (var item in chunk.ItemList)
			{
				w.Write(item.Name);
				w.Write(item.Index);
				w.Write(item.TypeCode);
				WriteValue(w, item);
			}
			foreach (var child in chunk.ChunkList)
				WriteChunk(w, child);
		}

		private static void WriteValue(BinaryWriter w, GH_Item item)
		{
			object v = item.TypeCode == GH_Item.BitmapCode ? null : item.Value;
			switch (item.TypeCode)
			{
				case GH_Item.BooleanCode: w.Write((bool)v); break;
				case GH_Item.Int32Code: w.Write((int)v); break;
				case GH_Item.SingleCode: w.Write((float)v); break;
				case GH_Item.DoubleCode: w.Write((double)v); break;
				case GH_Item.DateCode: w.Write(((DateTime)v).ToBinary()); break;
				case GH_Item.GuidCode: w.Write(((Guid)v).ToByteArray()); break;
				case GH_Item.StringCode: w.Write((string)v); break;
				case GH_Item.PointCode: { var p = (Point)v; w.Write(p.X); w.Write(p.Y); break; }
				case GH_Item.PointFCode: { var p = (PointF)v; w.Write(p.X); w.Write(p.Y); break; }
				case GH_Item.RectangleFCode: { var r = (RectangleF)v; w.Write(r.X); w.Write(r.Y); w.Write(r.Width); w.Write(r.Height); break; }
				case GH_Item.ColorCode: w.Write(((Color)v).ToArgb()); break;
				case GH_Item.BitmapCode: w.Write(item.PngBytes.Length); w.Write(item.PngBytes); break;
				case GH_Item.VersionCode: { var ver = (GH_Version)v; w.Write(ver.major); w.Write(ver.minor); w.Write(ver.revision); break; }
				default: throw new InvalidDataException("Unknown type code " + item.TypeCode);
			}
		}

		private static GH_Chunk ReadChunk(BinaryReader r)
		{
			var chunk = new GH_Chunk(r.ReadString(), r.ReadInt32());
			int itemCount = r.ReadInt32();
			int chunkCount = r.ReadInt32();
			for (int i = 0; i < itemCount; i++)
			{
				string name = r.ReadString();
				int index = r.ReadInt32();
				int code = r.ReadInt32();
				chunk.ItemList.Add(new GH_Item(name, index, code, ReadValue(r, code))); // keep duplicates as read
			}
			for (int i = 0; i < chunkCount; i++)
				chunk.AddChunk(ReadChunk(r));
			return chunk;
		}

		private static object ReadValue(BinaryReader r, int code)
		{
			switch (code)
			{
				case GH_Item.BooleanCode: return r.ReadBoolean();
				case GH_Item.Int32Code: return r.ReadInt32();
				case GH_Item.SingleCode: return r.ReadSingle();
				case GH_Item.DoubleCode: return r.ReadDouble();
				case GH_Item.DateCode: return DateTime.FromBinary(r.ReadInt64());
				case GH_Item.GuidCode: return new Guid(r.ReadBytes(16));
				case GH_Item.StringCode: return r.ReadString();
				case GH_Item.PointCode: return new Point(r.ReadInt32(), r.ReadInt32());
				case GH_Item.PointFCode: return new PointF(r.ReadSingle(), r.ReadSingle());
				case GH_Item.RectangleFCode: return new RectangleF(r.ReadSingle(), r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
				case GH_Item.ColorCode: return Color.FromArgb(r.ReadInt32());
				case GH_Item.BitmapCode: return r.ReadBytes(r.ReadInt32());
				case GH_Item.VersionCode: return new GH_Version(r.ReadInt32(), r.ReadInt32(), r.ReadInt32());
				default: throw new InvalidDataException("Unknown type code " + code);
			}
		}

		// ================= XML =================
		// <Archive><chunk name=".." [index=".."]><item name=".." [index=".."] type="code">value</item>...<chunk>...</chunk></chunk></Archive>

		private sealed class Utf8StringWriter : StringWriter
		{
			public Utf8StringWriter() : base(CultureInfo.InvariantCulture) { }
			public override Encoding Encoding { get { return new UTF8Encoding(false); } }
		}

		/// <summary>
		/// This XML nests chunk and item elements and gives each item a numeric type attribute. The
		/// host's own .ghx files use a different layout, with items and chunks elements and
		/// type_name and type_code attributes, so files written by one may not read in the other.
		/// </summary>
		public string Serialize_Xml()
		{
			var settings = new XmlWriterSettings
			{
				Indent = true,
				IndentChars = "  ",
				NewLineHandling = NewLineHandling.None,
				Encoding = new UTF8Encoding(false),
			};
			using (var text = new Utf8StringWriter())
			{
				using (var xml = XmlWriter.Create(text, settings))
				{
					xml.WriteStartDocument();
					xml.WriteStartElement("Archive");
					WriteChunkXml(xml, _root);
					xml.WriteEndElement();
					xml.WriteEndDocument();
				}
				return text.ToString();
			}
		}

		public bool Deserialize_Xml(string xml)
		{
			if (xml == null) return false;
			try
			{
				var doc = new XmlDocument { PreserveWhitespace = true, XmlResolver = null };
				doc.LoadXml(xml);
				var rootElement = doc.DocumentElement == null ? null : doc.DocumentElement["chunk"];
				if (rootElement == null) return false;
				_root = ReadChunkXml(rootElement);
				return true;
			}
			catch (Exception) { return false; }
		}

		private static void WriteChunkXml(XmlWriter x, GH_Chunk chunk)
		{
			x.WriteStartElement("chunk");
			WriteNameAndIndex(x, chunk.ChunkName, chunk.ChunkIndex);
			foreach (var item in chunk.ItemList)
			{
				x.WriteStartElement("item");
				WriteNameAndIndex(x, item.Name, item.Index);
				x.WriteAttributeString("type", item.TypeCode.ToString(Inv));
				if (item.TypeCode == GH_Item.StringCode) WriteTextKeepingCR(x, (string)item.Value);
				else x.WriteString(FormatValue(item));
				x.WriteEndElement();
			}
			foreach (var child in chunk.ChunkList)
				WriteChunkXml(x, child);
			x.WriteEndElement();
		}

		private static void WriteNameAndIndex(XmlWriter x, string name, int index)
		{
			x.WriteAttributeString("name", name);
			if (index != -1) x.WriteAttributeString("index", index.ToString(Inv));
		}

		// XML parsers turn a bare CR into LF, so CRs are written as character references.
		private static void WriteTextKeepingCR(XmlWriter x, string s)
		{
			int start = 0;
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] != '\r') continue;
				if (i > start) x.WriteString(s.Substring(start, i - start));
				x.WriteCharEntity('\r');
				start = i + 1;
			}
			if (start < s.Length) x.WriteString(s.Substring(start));
		}

		private static GH_Chunk ReadChunkXml(XmlElement e)
		{
			var chunk = new GH_Chunk(e.GetAttribute("name"), ReadIndex(e));
			foreach (XmlNode node in e.ChildNodes)
			{
				var child = node as XmlElement;
				if (child == null) continue;
				if (child.Name == "chunk")
				{
					chunk.AddChunk(ReadChunkXml(child));
				}
				else if (child.Name == "item")
				{
					int code = int.Parse(child.GetAttribute("type"), NumberStyles.Integer, Inv);
					string text = child.InnerText;
					object value = code == GH_Item.StringCode ? text : ParseValue(code, text);
					chunk.ItemList.Add(new GH_Item(child.GetAttribute("name"), ReadIndex(child), code, value));
				}
				else throw new InvalidDataException("Unexpected element " + child.Name);
			}
			return chunk;
		}

		private static int ReadIndex(XmlElement e)
		{
			return e.HasAttribute("index") ? int.Parse(e.GetAttribute("index"), NumberStyles.Integer, Inv) : -1;
		}

		private static string FormatValue(GH_Item item)
		{
			if (item.TypeCode == GH_Item.BitmapCode) return Convert.ToBase64String(item.PngBytes);
			object v = item.Value;
			switch (item.TypeCode)
			{
				case GH_Item.BooleanCode: return (bool)v ? "true" : "false";
				case GH_Item.Int32Code: return ((int)v).ToString(Inv);
				case GH_Item.SingleCode: return F((float)v);
				case GH_Item.DoubleCode: return D((double)v);
				case GH_Item.DateCode: return ((DateTime)v).ToBinary().ToString(Inv);
				case GH_Item.GuidCode: return ((Guid)v).ToString("D");
				case GH_Item.PointCode: { var p = (Point)v; return p.X.ToString(Inv) + ";" + p.Y.ToString(Inv); }
				case GH_Item.PointFCode: { var p = (PointF)v; return F(p.X) + ";" + F(p.Y); }
				case GH_Item.RectangleFCode: { var r = (RectangleF)v; return F(r.X) + ";" + F(r.Y) + ";" + F(r.Width) + ";" + F(r.Height); }
				case GH_Item.ColorCode: { var c = (Color)v; return c.A + ";" + c.R + ";" + c.G + ";" + c.B; }
				case GH_Item.VersionCode: { var ver = (GH_Version)v; return ver.major.ToString(Inv) + "." + ver.minor.ToString(Inv) + "." + ver.revision.ToString(Inv); }
				default: throw new InvalidDataException("Unknown type code " + item.TypeCode);
			}
		}

		private static object ParseValue(int code, string text)
		{
			switch (code)
			{
				case GH_Item.BooleanCode: return XmlConvert.ToBoolean(text);
				case GH_Item.Int32Code: return int.Parse(text, NumberStyles.Integer, Inv);
				case GH_Item.SingleCode: return ParseF(text);
				case GH_Item.DoubleCode: return ParseD(text);
				case GH_Item.DateCode: return DateTime.FromBinary(long.Parse(text, NumberStyles.Integer, Inv));
				case GH_Item.GuidCode: return Guid.Parse(text);
				case GH_Item.PointCode: { var p = Split(text, 2); return new Point(int.Parse(p[0], NumberStyles.Integer, Inv), int.Parse(p[1], NumberStyles.Integer, Inv)); }
				case GH_Item.PointFCode: { var p = Split(text, 2); return new PointF(ParseF(p[0]), ParseF(p[1])); }
				case GH_Item.RectangleFCode: { var p = Split(text, 4); return new RectangleF(ParseF(p[0]), ParseF(p[1]), ParseF(p[2]), ParseF(p[3])); }
				case GH_Item.ColorCode: { var p = Split(text, 4); return Color.FromArgb(byte.Parse(p[0], Inv), byte.Parse(p[1], Inv), byte.Parse(p[2], Inv), byte.Parse(p[3], Inv)); }
				case GH_Item.BitmapCode: return Convert.FromBase64String(text);
				case GH_Item.VersionCode: { var p = text.Split('.'); if (p.Length != 3) throw new FormatException("Bad version " + text); return new GH_Version(int.Parse(p[0], Inv), int.Parse(p[1], Inv), int.Parse(p[2], Inv)); }
				default: throw new InvalidDataException("Unknown type code " + code);
			}
		}

		private static string[] Split(string text, int count)
		{
			var parts = text.Split(';');
			if (parts.Length != count) throw new FormatException("Expected " + count + " values: " + text);
			return parts;
		}

		// Numbers as round-trip text.
		private static string F(float f) { return f.ToString("R", Inv); }
		private static float ParseF(string s) { return float.Parse(s, NumberStyles.Float, Inv); }
		private static string D(double d) { return d.ToString("R", Inv); }
		private static double ParseD(string s) { return double.Parse(s, NumberStyles.Float, Inv); }
	}
}

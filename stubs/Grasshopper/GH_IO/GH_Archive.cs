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
		private const int MaxDepth = 1000;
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
					_root = ReadChunk(reader, 0);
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

		private static GH_Chunk ReadChunk(BinaryReader r, int depth)
		{
			if (depth > MaxDepth) throw new InvalidDataException("Chunks nested too deeply.");
			var chunk = new GH_Chunk(r.ReadString(), r.ReadInt32());
			int itemCount = r.ReadInt32();
			int chunkCount = r.ReadInt32();
			if (itemCount < 0 || chunkCount < 0) throw new InvalidDataException("Negative count.");
			for (int i = 0; i < itemCount; i++)
			{
				string name = r.ReadString();
				int index = r.ReadInt32();
				int code = r.ReadInt32();
				chunk.ItemList.Add(new GH_Item(name, index, code, ReadValue(r, code))); // keep duplicates as read
			}
			for (int i = 0; i < chunkCount; i++)
				chunk.AddChunk(ReadChunk(r, depth + 1));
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
				case GH_Item.GuidCode: return new Guid(ReadExactly(r, 16));
				case GH_Item.StringCode: return r.ReadString();
				case GH_Item.PointCode: return new Point(r.ReadInt32(), r.ReadInt32());
				case GH_Item.PointFCode: return new PointF(r.ReadSingle(), r.ReadSingle());
				case GH_Item.RectangleFCode: return new RectangleF(r.ReadSingle(), r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
				case GH_Item.ColorCode: return Color.FromArgb(r.ReadInt32());
				case GH_Item.BitmapCode:
					{
						int length = r.ReadInt32();
						if (length < 0) throw new InvalidDataException("Negative bitmap length.");
						return ReadExactly(r, length);
					}
				case GH_Item.VersionCode: return new GH_Version(r.ReadInt32(), r.ReadInt32(), r.ReadInt32());
				default: throw new InvalidDataException("Unknown type code " + code);
			}
		}

		private static byte[] ReadExactly(BinaryReader r, int count)
		{
			var bytes = r.ReadBytes(count);
			if (bytes.Length != count) throw new EndOfStreamException();
			return bytes;
		}

		// ================= XML =================
		// <Archive><chunk name=".." [index=".."]><item name=".." [index=".."] type="code">value</item>...<chunk>...</chunk></chunk></Archive>
		// A name with characters XML cannot hold is stored base64 (UTF-8) in "name64" instead of "name";
		// such a string value gets encoding="base64".

		private sealed class Utf8StringWriter : StringWriter
		{
			public Utf8StringWriter() : base(CultureInfo.InvariantCulture) { }
			public override Encoding Encoding { get { return new UTF8Encoding(false); } }
		}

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
				var top = doc.DocumentElement;
				if (top == null || top.Name != "Archive") return false;
				XmlElement rootElement = null;
				foreach (XmlNode node in top.ChildNodes)
				{
					if (node is XmlElement e)
					{
						if (rootElement != null || e.Name != "chunk") return false;
						rootElement = e;
					}
				}
				if (rootElement == null) return false;
				_root = ReadChunkXml(rootElement, 0);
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
				if (item.TypeCode == GH_Item.StringCode)
				{
					var s = (string)item.Value;
					if (IsPlainText(s, true)) WriteTextKeepingCR(x, s);
					else
					{
						x.WriteAttributeString("encoding", "base64");
						x.WriteString(Convert.ToBase64String(Encoding.UTF8.GetBytes(s)));
					}
				}
				else
				{
					x.WriteString(FormatValue(item));
				}
				x.WriteEndElement();
			}
			foreach (var child in chunk.ChunkList)
				WriteChunkXml(x, child);
			x.WriteEndElement();
		}

		private static void WriteNameAndIndex(XmlWriter x, string name, int index)
		{
			if (IsPlainText(name, false)) x.WriteAttributeString("name", name);
			else x.WriteAttributeString("name64", Convert.ToBase64String(Encoding.UTF8.GetBytes(name)));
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

		/// <summary>True when the text can be stored as-is (in text content, or in an attribute
		/// when allowLineBreaks is false, since attribute whitespace is normalised).</summary>
		private static bool IsPlainText(string s, bool allowLineBreaks)
		{
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				if (char.IsHighSurrogate(c) && i + 1 < s.Length && char.IsLowSurrogate(s[i + 1])) { i++; continue; }
				if (c == '\t' || c == '\n' || c == '\r') { if (!allowLineBreaks) return false; continue; }
				if (c < 0x20 || char.IsSurrogate(c) || c == '\uFFFE' || c == '\uFFFF') return false;
			}
			return true;
		}

		private static GH_Chunk ReadChunkXml(XmlElement e, int depth)
		{
			if (depth > MaxDepth) throw new InvalidDataException("Chunks nested too deeply.");
			var chunk = new GH_Chunk(ReadName(e), ReadIndex(e));
			foreach (XmlNode node in e.ChildNodes)
			{
				var child = node as XmlElement;
				if (child == null)
				{
					if (node.NodeType == XmlNodeType.Whitespace || node.NodeType == XmlNodeType.Comment) continue;
					throw new InvalidDataException("Unexpected content in chunk.");
				}
				if (child.Name == "chunk")
				{
					chunk.AddChunk(ReadChunkXml(child, depth + 1));
				}
				else if (child.Name == "item")
				{
					int code = int.Parse(child.GetAttribute("type"), NumberStyles.Integer, Inv);
					string text = child.InnerText;
					object value;
					if (code == GH_Item.StringCode)
						value = child.GetAttribute("encoding") == "base64"
							? new UTF8Encoding(false, true).GetString(Convert.FromBase64String(text))
							: text;
					else
						value = ParseValue(code, text);
					chunk.ItemList.Add(new GH_Item(ReadName(child), ReadIndex(child), code, value)); // keep duplicates as read
				}
				else throw new InvalidDataException("Unexpected element " + child.Name);
			}
			return chunk;
		}

		private static string ReadName(XmlElement e)
		{
			if (e.HasAttribute("name")) return e.GetAttribute("name");
			if (e.HasAttribute("name64")) return new UTF8Encoding(false, true).GetString(Convert.FromBase64String(e.GetAttribute("name64")));
			throw new InvalidDataException("Missing name.");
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

		// Numbers use the shortest round-trip text; if that does not give back the same bits
		// (e.g. negative zero on some runtimes), the raw bits are written as "bits:HEX".
		private static string F(float f)
		{
			int bits = BitConverter.ToInt32(BitConverter.GetBytes(f), 0);
			foreach (var format in new[] { "R", "G9" })
			{
				string s = f.ToString(format, Inv);
				float back;
				if (float.TryParse(s, NumberStyles.Float, Inv, out back) && BitConverter.ToInt32(BitConverter.GetBytes(back), 0) == bits) return s;
			}
			return "bits:" + bits.ToString("X8", Inv);
		}

		private static float ParseF(string s)
		{
			if (s.StartsWith("bits:", StringComparison.Ordinal))
				return BitConverter.ToSingle(BitConverter.GetBytes(int.Parse(s.Substring(5), NumberStyles.HexNumber, Inv)), 0);
			return float.Parse(s, NumberStyles.Float, Inv);
		}

		private static string D(double d)
		{
			long bits = BitConverter.DoubleToInt64Bits(d);
			foreach (var format in new[] { "R", "G17" })
			{
				string s = d.ToString(format, Inv);
				double back;
				if (double.TryParse(s, NumberStyles.Float, Inv, out back) && BitConverter.DoubleToInt64Bits(back) == bits) return s;
			}
			return "bits:" + bits.ToString("X16", Inv);
		}

		private static double ParseD(string s)
		{
			if (s.StartsWith("bits:", StringComparison.Ordinal))
				return BitConverter.Int64BitsToDouble(long.Parse(s.Substring(5), NumberStyles.HexNumber, Inv));
			return double.Parse(s, NumberStyles.Float, Inv);
		}
	}
}

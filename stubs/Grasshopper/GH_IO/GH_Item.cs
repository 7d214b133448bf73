// Stand-in for the host's archive library (GH_IO): written for this project, not the host's code.
using System;
using System.Drawing;
using System.IO;

namespace GH_IO.Serialization
{
	/// <summary>One named, optionally indexed (-1 for none), typed value in a chunk.</summary>
	public class GH_Item
	{
		internal const int BooleanCode = 1;
		internal const int Int32Code = 3;
		internal const int SingleCode = 5;
		internal const int DoubleCode = 6;
		internal const int DateCode = 8;
		internal const int GuidCode = 9;
		internal const int StringCode = 10;
		internal const int PointCode = 30;
		internal const int PointFCode = 31;
		internal const int RectangleFCode = 35;
		internal const int ColorCode = 36;
		internal const int BitmapCode = 37;
		internal const int VersionCode = 80;

		private object _value;
		private byte[] _png; // bitmap items keep their PNG bytes so they round-trip exactly

		internal GH_Item(string name, int index, int typeCode, object value)
		{
			Name = name;
			Index = index;
			TypeCode = typeCode;
			if (typeCode == BitmapCode)
			{
				if (value is byte[] bytes) _png = bytes;
				else if (value is Bitmap bitmap) _png = ToPng(bitmap);
				else throw new ArgumentException("A bitmap item needs a bitmap value: " + name);
			}
			else
			{
				_value = value;
			}
		}

		public string Name { get; }
		public int Index { get; }
		public int TypeCode { get; }

		/// <summary>The value; for type code 37 a Bitmap decoded from the stored PNG.</summary>
		public object Value
		{
			get
			{
				if (TypeCode == BitmapCode && _value == null)
				{
					// The bitmap reads from its stream for its whole life, so the stream is
					// left open (a MemoryStream holds no unmanaged resources). Copying the image
					// instead would lose precision in semi-transparent pixels.
					_value = new Bitmap(new MemoryStream(_png, false));
				}
				return _value;
			}
		}

		internal byte[] PngBytes { get { return _png; } }

		internal string DisplayName
		{
			get { return Index < 0 ? Name : Name + "(" + Index + ")"; }
		}

		private static byte[] ToPng(Bitmap bitmap)
		{
			using (var stream = new MemoryStream())
			{
				bitmap.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
				return stream.ToArray();
			}
		}
	}
}

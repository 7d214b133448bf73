// Stand-in for the host's archive library (GH_IO): written for this project, not the host's code.
using System;
using System.Drawing;
using GH_IO.Types;

namespace GH_IO.Serialization
{
	/// <summary>Writes named (optionally indexed) items and sub-chunks into a chunk.
	/// Setting an item with the same name and index again replaces its value.</summary>
	public interface GH_IWriter
	{
		string ChunkName { get; }
		int ChunkIndex { get; }

		void SetBoolean(string name, bool value);
		void SetBoolean(string name, int index, bool value);
		void SetInt32(string name, int value);
		void SetInt32(string name, int index, int value);
		void SetSingle(string name, float value);
		void SetSingle(string name, int index, float value);
		void SetDouble(string name, double value);
		void SetDouble(string name, int index, double value);
		void SetDate(string name, DateTime value);
		void SetDate(string name, int index, DateTime value);
		void SetGuid(string name, Guid value);
		void SetGuid(string name, int index, Guid value);
		void SetString(string name, string value);
		void SetString(string name, int index, string value);
		void SetDrawingPoint(string name, Point value);
		void SetDrawingPoint(string name, int index, Point value);
		void SetDrawingPointF(string name, PointF value);
		void SetDrawingPointF(string name, int index, PointF value);
		void SetDrawingRectangleF(string name, RectangleF value);
		void SetDrawingRectangleF(string name, int index, RectangleF value);
		void SetDrawingColor(string name, Color value);
		void SetDrawingColor(string name, int index, Color value);
		void SetDrawingBitmap(string name, Bitmap value);
		void SetDrawingBitmap(string name, int index, Bitmap value);
		void SetVersion(string name, GH_Version value);
		void SetVersion(string name, int index, GH_Version value);
		void SetVersion(string name, int major, int minor, int revision);
		void SetVersion(string name, int index, int major, int minor, int revision);

		GH_IWriter CreateChunk(string name);
		GH_IWriter CreateChunk(string name, int index);
	}
}

// Stand-in for the host's archive library (GH_IO): written for this project, not the host's code.
using System;
using System.Collections.Generic;
using System.Drawing;
using GH_IO.Types;

namespace GH_IO.Serialization
{
	/// <summary>Reads named (optionally indexed) items and sub-chunks from a chunk.
	/// Getters throw when the item is missing; TryGet methods return false instead.</summary>
	public interface GH_IReader
	{
		string ChunkName { get; }
		int ChunkIndex { get; }
		int ItemCount { get; }
		int ChunkCount { get; }
		List<GH_IReader> Chunks { get; }
		List<GH_Item> Items { get; }

		bool ItemExists(string name);
		bool ItemExists(string name, int index);
		bool ChunkExists(string name);
		bool ChunkExists(string name, int index);

		bool GetBoolean(string name);
		bool GetBoolean(string name, int index);
		int GetInt32(string name);
		int GetInt32(string name, int index);
		float GetSingle(string name);
		float GetSingle(string name, int index);
		double GetDouble(string name);
		double GetDouble(string name, int index);
		DateTime GetDate(string name);
		DateTime GetDate(string name, int index);
		Guid GetGuid(string name);
		Guid GetGuid(string name, int index);
		string GetString(string name);
		string GetString(string name, int index);
		Point GetDrawingPoint(string name);
		Point GetDrawingPoint(string name, int index);
		PointF GetDrawingPointF(string name);
		PointF GetDrawingPointF(string name, int index);
		RectangleF GetDrawingRectangleF(string name);
		RectangleF GetDrawingRectangleF(string name, int index);
		Color GetDrawingColor(string name);
		Color GetDrawingColor(string name, int index);
		Bitmap GetDrawingBitmap(string name);
		Bitmap GetDrawingBitmap(string name, int index);
		GH_Version GetVersion(string name);
		GH_Version GetVersion(string name, int index);

		bool TryGetBoolean(string name, ref bool value);
		bool TryGetInt32(string name, ref int value);
		bool TryGetDouble(string name, ref double value);
		bool TryGetString(string name, ref string value);

		GH_IReader FindChunk(string name);
		GH_IReader FindChunk(string name, int index);
	}
}

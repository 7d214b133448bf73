// Stand-in for the host's archive library (GH_IO): written for this project, not the host's code.
namespace GH_IO
{
	/// <summary>An object that can write itself to, and read itself from, an archive chunk.</summary>
	public interface GH_ISerializable
	{
		bool Write(GH_IO.Serialization.GH_IWriter writer);
		bool Read(GH_IO.Serialization.GH_IReader reader);
	}
}

// Stand-in for the host's archive library (GH_IO): written for this project, not the host's code.
namespace GH_IO.Types
{
	/// <summary>A three-part version number.</summary>
	public struct GH_Version
	{
		public int major;
		public int minor;
		public int revision;

		public GH_Version(int major, int minor, int revision)
		{
			this.major = major;
			this.minor = minor;
			this.revision = revision;
		}

		public override string ToString()
		{
			return major + "." + minor + "." + revision;
		}
	}
}

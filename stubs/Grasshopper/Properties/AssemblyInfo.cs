// Stand-in for the host: lets the tests read the stand-in's own internals (undo records, viewport).
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("MetaHopper.Tests")]

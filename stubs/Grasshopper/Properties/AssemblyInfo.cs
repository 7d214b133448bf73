// Stand-in for the host: lets the tests read the stand-in's internal records.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("MetaHopper.Tests")]

// Stand-in for WPF types under Mono, so that classes naming them load; WPF itself does not run here.
namespace System.Windows { public class Window { } }
namespace System.Windows.Controls { public class ListBox { } }

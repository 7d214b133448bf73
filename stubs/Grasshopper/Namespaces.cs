// Stand-in for namespaces of the host that the plug-in names in using directives but takes nothing from.
namespace Grasshopper.Kernel.Expressions { internal static class NamespaceMarker { } }
namespace Grasshopper.Utility { internal static class NamespaceMarker { } }
namespace Grasshopper.Plugin { internal static class NamespaceMarker { } }
namespace Grasshopper.Kernel.Parameters.Hints { internal static class NamespaceMarker { } }
namespace Grasshopper.Kernel.Display { internal static class NamespaceMarker { } }
namespace Grasshopper.Kernel.Attributes.Toolstrip { internal static class NamespaceMarker { } }

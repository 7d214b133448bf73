// Stand-in for WPF types under Mono, so that classes naming them load; WPF itself does not run here.
namespace System.Windows.Media { public struct Color { public byte A, R, G, B; } }

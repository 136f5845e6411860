// Stands in for Telerik UI for WPF's Telerik.Windows.Diagnostics namespace (not served on NuGet): the project's
// FileStats.cs imports the namespace but uses nothing from it, so it holds only this internal type.
namespace Telerik.Windows.Diagnostics
{
    internal static class NamespaceHolder
    {
    }
}

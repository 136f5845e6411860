// Stand-in for the Xceed WPF toolkit (not served on NuGet): maps the XAML namespace the project's views import
// (xmlns:xctk="http://schemas.xceed.com/wpf/xaml/toolkit") to the stand-in's CLR namespace.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/toolkit", "Xceed.Wpf.Toolkit")]
[assembly: XmlnsPrefix("http://schemas.xceed.com/wpf/xaml/toolkit", "xctk")]

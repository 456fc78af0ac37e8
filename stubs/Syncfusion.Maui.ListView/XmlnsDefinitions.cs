// Stand-in for Syncfusion's XAML namespace mapping (xmlns "http://schemas.syncfusion.com/maui").
using Microsoft.Maui.Controls;

[assembly: XmlnsDefinition("http://schemas.syncfusion.com/maui", "Syncfusion.Maui.ListView")]
[assembly: XmlnsDefinition("http://schemas.syncfusion.com/maui", "Syncfusion.Maui.Buttons", AssemblyName = "Syncfusion.Maui.Buttons")]

// Stand-in for LiveCharts.Wpf 0.9: its XAML namespace, so that views can say xmlns:lvc="http://lvcharts.net".
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://lvcharts.net", "LiveCharts.Wpf")]
[assembly: XmlnsPrefix("http://lvcharts.net", "lvc")]

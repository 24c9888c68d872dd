using System.Reflection;
using System.Runtime.CompilerServices;

[assembly: AssemblyTitle("SDVXChartManager")]
[assembly: AssemblyVersion("1.0.0.0")]
[assembly: InternalsVisibleTo("SDVXChartManager.Tests")]

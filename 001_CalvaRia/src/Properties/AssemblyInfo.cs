using System.Reflection;
using System.Runtime.CompilerServices;

[assembly: AssemblyTitle("星河拣货电子标签控制程序")]
[assembly: AssemblyProduct("CalvaRia")]
[assembly: AssemblyVersion("1.2.0.0")]
[assembly: InternalsVisibleTo("WarehouseAutomation.Tests")]

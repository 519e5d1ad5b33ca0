using System.Reflection;

[assembly: AssemblyProduct("Thor")]
[assembly: AssemblyTitle("ZALNERO.Thor.Common.Hardware")]

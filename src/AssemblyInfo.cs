using System;
using System.IO;
using System.Reflection;

[assembly: AssemblyTitle("FormEIA")]
[assembly: AssemblyDescription("Fixed indexed annuity illustration")]
[assembly: AssemblyProduct("FormEIA")]
[assembly: AssemblyVersion("1.0.0.0")]

namespace FormEIA
{
	/// <summary>
	/// The version, description and folder of this plug-in, read from its own assembly.
	/// </summary>
	internal class AssemblyInfo
	{
		private Assembly the_assembly = typeof(AssemblyInfo).Assembly;

		public Version Version {
			get { return the_assembly.GetName().Version; }
		}

		public string Description {
			get { return ((AssemblyDescriptionAttribute)Attribute.GetCustomAttribute(the_assembly, typeof(AssemblyDescriptionAttribute))).Description; }
		}

		public string RPath {
			get { return Path.GetDirectoryName(the_assembly.Location) + Path.DirectorySeparatorChar; }
		}
	}
}

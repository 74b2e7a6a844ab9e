// Replacement of the Library WorkPath: the per-user folder of a gate and build, with a trailing separator.
using System;
using System.IO;

namespace Library
{
	public static class WorkPath
	{
		public static string FolderBuild(WorkPathType path_type, string service_gate, string update_build) {
			string path = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
			foreach (string part in new string[] {service_gate, update_build}) {
				if (!string.IsNullOrEmpty(part)) {path = Path.Combine(path, part);}
			}
			return path + Path.DirectorySeparatorChar;
		}
	}
}

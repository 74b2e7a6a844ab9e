using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace Library
{
	public static class WorkPath
	{
		public static string FolderBuild(WorkPathType path_type, string service_gate, string update_build) { throw new NotImplementedException(); }
	}
}

using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace Library
{
	public static class StartUp
	{
		public static bool Run(Form the_parent, string rpath, Packet info, InitFile init) { throw new NotImplementedException(); }
	}
}

using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace Library
{
	public class ResFile
	{
		public ResFile() { }
		public ResFileDir GetDir(string file_name) { throw new NotImplementedException(); }
	}
}

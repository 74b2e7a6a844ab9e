using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace Library
{
	public class ResLoad
	{
		public ResLoad() { }
		public string LoadString(string res_path) { throw new NotImplementedException(); }
	}
}

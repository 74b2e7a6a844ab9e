using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace Library
{
	public class FormDebug : Form
	{
		public FormDebug(float font_factor) { throw new NotImplementedException(); }
		public InitFile Init { get { throw new NotImplementedException(); } }
		public void FileLoad(string file_name) { throw new NotImplementedException(); }
	}
}

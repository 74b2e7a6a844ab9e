using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace Library
{
	public class FormPrinter : Form
	{
		public FormPrinter(float font_factor) { throw new NotImplementedException(); }
		public InitFile Init { get { throw new NotImplementedException(); } }
		public bool CanOpen(Form owner) { throw new NotImplementedException(); }
		public string Printer { get { throw new NotImplementedException(); } }
	}
}

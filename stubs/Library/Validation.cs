using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace Library
{
	public class Validation : Exception
	{
		public Validation(string message, Control form_control) { throw new NotImplementedException(); }
		public Control FormControl { get { throw new NotImplementedException(); } }
		public TabPage FormTab { get { throw new NotImplementedException(); } }
	}
}

using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace Library
{
	public class AppUpdateErr : Form
	{
		public AppUpdateErr() { }
		public void Message(Form the_parent, string message) { throw new NotImplementedException(); }
	}
}

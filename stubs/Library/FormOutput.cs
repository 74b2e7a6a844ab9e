using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace Library
{
	public class FormOutput : Form
	{
		public FormOutput(FormOutputMode mode) { throw new NotImplementedException(); }
		public InitFile Init { get { throw new NotImplementedException(); } }
		public Canvas TheCanvas { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }  // used: set
	}
}

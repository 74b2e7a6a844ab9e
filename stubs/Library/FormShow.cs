using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace Library
{
	public class FormShow : Form
	{
		public FormShow() { }
		public InitFile Init { get { throw new NotImplementedException(); } }
		public string RPath { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }      // used: set
		public ShowPresent TheShow { get { throw new NotImplementedException(); } }
		public void DoShow(Form owner) { throw new NotImplementedException(); }
	}
}

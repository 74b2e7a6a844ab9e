using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace Library
{
	public class FormSignature : Form
	{
		public FormSignature() { }
		public InitFile Init { get { throw new NotImplementedException(); } }
		public float Ratio { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }       // used: set
		public float Base { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }        // used: set
		public Color CPen { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }        // used: set
		public Bitmap Signature { get { throw new NotImplementedException(); } }
		public bool CanOpen(Form owner) { throw new NotImplementedException(); }
	}
}

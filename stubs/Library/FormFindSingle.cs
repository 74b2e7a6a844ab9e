using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace Library
{
	public class FormFindSingle : Form
	{
		public FormFindSingle(float font_factor, int age_start, int age_expire) { throw new NotImplementedException(); }
		public InitFile Init { get { throw new NotImplementedException(); } }
		public int Basis { get { throw new NotImplementedException(); } }
		public int TargetAge { get { throw new NotImplementedException(); } }
		public decimal TargetAmount { get { throw new NotImplementedException(); } }
	}
}

using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace Library
{
	public class FormFindOutlay : Form
	{
		public FormFindOutlay(float font_factor, int age_start, int age_expire) { throw new NotImplementedException(); }
		public InitFile Init { get { throw new NotImplementedException(); } }
		public void Reset(int i_start, int i_stop) { throw new NotImplementedException(); }
		public void Add(string caption, int value_type, int precision, decimal value_min, decimal value_max, ArrayList prepend) { throw new NotImplementedException(); }
		public decimal this[int column, int age] { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
		public int Basis { get { throw new NotImplementedException(); } }
		public int TargetAge { get { throw new NotImplementedException(); } }
		public decimal TargetAmount { get { throw new NotImplementedException(); } }
	}
}

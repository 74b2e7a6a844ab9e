using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace Library
{
	public class FormAbout : Form
	{
		public FormAbout(float font_factor, string res_name, string update_next, ArrayList company_link) { throw new NotImplementedException(); }
	}
}

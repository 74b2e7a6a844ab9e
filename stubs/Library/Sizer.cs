using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace Library
{
	public class Sizer
	{
		public Sizer(Form form) { throw new NotImplementedException(); }
		public void Update(float font_factor) { throw new NotImplementedException(); }
		public void FormMin(float font_factor) { throw new NotImplementedException(); }
	}
}

using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace Library
{
	public class FormUnlock : Form
	{
		public FormUnlock(float font_factor, string unlock_pass) { throw new NotImplementedException(); }
	}
}

using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace Library
{
	public static class FontSize
	{
		public static int StartUp(Size minimum_size) { throw new NotImplementedException(); }
		public static int Validate(int font_size) { throw new NotImplementedException(); }
		public static float Factor(int font_size) { throw new NotImplementedException(); }
	}
}

using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace Library
{
	public static class GenNormalize
	{
		public static string Filter(string text, GenNormalizeChar char_class) { throw new NotImplementedException(); }
	}
}

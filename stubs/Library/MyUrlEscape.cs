using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace Library
{
	public static class MyUrlEscape
	{
		public static string Out(string text) { throw new NotImplementedException(); }
	}
}

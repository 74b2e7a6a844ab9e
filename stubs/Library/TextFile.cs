using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace Library
{
	public static class TextFile
	{
		public static void Write(string file_name, string text) { throw new NotImplementedException(); }
	}
}

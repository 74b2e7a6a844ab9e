using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace Library
{
	public static class PersonName
	{
		public static string NameFull(string first, string middle, string last) { throw new NotImplementedException(); }
		public static string NameFullReverse(string first, string middle, string last) { throw new NotImplementedException(); }
	}
}

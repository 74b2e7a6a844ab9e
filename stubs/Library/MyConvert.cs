using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace Library
{
	public static class MyConvert
	{
		public static string ToString(object value) { throw new NotImplementedException(); }
		public static decimal ToDecimal(object value) { throw new NotImplementedException(); }
	}
}

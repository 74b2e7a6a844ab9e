using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace Library
{
	public static class TextForm
	{
		public static int GetInt32(string text) { throw new NotImplementedException(); }
		public static decimal GetDecimal(string text) { throw new NotImplementedException(); }
		public static string SetInteger(int value) { throw new NotImplementedException(); }
		public static string SetDollar(decimal value, int decimals) { throw new NotImplementedException(); }
		public static string SetPercent(decimal value, int decimals) { throw new NotImplementedException(); }
		public static string SetReal(decimal value, int decimals) { throw new NotImplementedException(); }
	}
}

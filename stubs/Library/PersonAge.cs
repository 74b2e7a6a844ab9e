using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace Library
{
	public static class PersonAge
	{
		public static int CalcAgeLast(DateTime dob) { throw new NotImplementedException(); }
		public static DateTime CalcDateOfBirth(int age) { throw new NotImplementedException(); }
	}
}

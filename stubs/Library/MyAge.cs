using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace Library
{
	public class MyAge
	{
		public MyAge() { }
		public bool Changed(DateTime dob) { throw new NotImplementedException(); }
		public bool Changed(int age) { throw new NotImplementedException(); }
		public int AgeLast { get { throw new NotImplementedException(); } }
		public int AgeNearest { get { throw new NotImplementedException(); } }
		public DateTime DOB { get { throw new NotImplementedException(); } }
		public bool HasDOB { get { throw new NotImplementedException(); } }
	}
}

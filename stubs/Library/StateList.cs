using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace Library
{
	public class StateList
	{
		public StateList() { }
		public string Default { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
		public void Override(InitFile init) { throw new NotImplementedException(); }
		public void DropFill(ComboBox drop) { throw new NotImplementedException(); }
	}
}

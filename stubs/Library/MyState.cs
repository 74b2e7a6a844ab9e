using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace Library
{
	public class MyState
	{
		public MyState() { }
		public string Default { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }    // used: set
		public string StateCode { get { throw new NotImplementedException(); } }
		public string StateName { get { throw new NotImplementedException(); } }
		public bool Changed(StateItem state) { throw new NotImplementedException(); }
		public StateItem GetStateItem(ComboBox drop, string state_code) { throw new NotImplementedException(); }
		public int GetStateIndex(ComboBox drop, string state_code) { throw new NotImplementedException(); }
	}
}

using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace Library
{
	public class StateItem
	{
		public string StateCode { get { throw new NotImplementedException(); } }
		public string StateName { get { throw new NotImplementedException(); } }
	}
}

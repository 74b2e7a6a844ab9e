using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace Library
{
	public class CtrlDate : DateTimePicker
	{
		public bool AllowNull { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }    // used: set
		public bool NullValue { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
		public bool Mute { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
	}
}

using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace Library
{
	public class CtrlFloatGraph : UserControl
	{
		public Graph TheGraph { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
	}
}

using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace Library
{
	public class CtrlPreview : UserControl
	{
		public event HotSpotHappened HotSpot;                   // wired in InitializeComponent
		public Image this[int page] { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }        // used: set
		public int PixelPerInch(decimal page_width_inches) { throw new NotImplementedException(); }
		public void Reset() { throw new NotImplementedException(); }
	}
}

using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace Library
{
	public class CtrlLedger : UserControl
	{
		public event CellOverHappened CellOver;                 // wired in InitializeComponent
		public event CellClickHappened CellClick;               // wired in InitializeComponent
		public event ScrolledHappened Scrolled;                 // wired in InitializeComponent

		public string this[int x, int y] { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }   // used: set
		public void Reset() { throw new NotImplementedException(); }
		public void Suspend() { throw new NotImplementedException(); }
		public void Resume() { throw new NotImplementedException(); }
		public bool CanScrollV { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }   // used: set
		public bool CanScrollH { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }   // used: set
		public bool HotTracking { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }  // used: set
		public bool TipActive { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }    // used: set
		public string FontName { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }   // used: set
		public int FontSize { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }      // used: set
		public bool FontBold { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }     // used: set
		public bool FontItalic { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }   // used: set
		public int CellAlignX { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }    // used: set
		public int CellAlignY { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }    // used: set
		public int CellPadX { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }      // used: set
		public int CellPadY { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }      // used: set
		public Color ColorOfBack { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } } // used: set
		public int HeadingSize { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
		public int GridWidth { get { throw new NotImplementedException(); } }
		public int GridHeight { get { throw new NotImplementedException(); } }
		public void SetSpan(int x, int y, int width, int height) { throw new NotImplementedException(); }
		public void XSize(int x, int size) { throw new NotImplementedException(); }
		public void YSize(int y, int size) { throw new NotImplementedException(); }
		public int XAuto(int x) { throw new NotImplementedException(); }
		public int YAuto(int y) { throw new NotImplementedException(); }
		public int GetXSize(int x) { throw new NotImplementedException(); }
		public int GetYSize(int y) { throw new NotImplementedException(); }
		public Point BringIntoView(int x, int y) { throw new NotImplementedException(); }
	}
}

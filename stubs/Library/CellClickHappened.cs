using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace Library
{
	/// <summary>Type of CtrlLedger.CellClick. NAME GUESSED.</summary>
	public delegate void CellClickHappened(int x, int y, Rectangle cell_rectangle, Point mouse_offset, MouseButtons mouse_button);
}

using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace Library
{
	/// <summary>Type of CtrlLedger.CellOver. NAME GUESSED.</summary>
	public delegate void CellOverHappened(int x, int y);
}

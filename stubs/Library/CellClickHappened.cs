// Replacement of the Library delegates of CtrlLedger's events.
using System.Drawing;
using System.Windows.Forms;

namespace Library
{
	/// <summary>Type of CtrlLedger.CellClick.</summary>
	public delegate void CellClickHappened(int x, int y, Rectangle cell_rectangle, Point mouse_offset, MouseButtons mouse_button);

	/// <summary>Type of CtrlLedger.CellOver.</summary>
	public delegate void CellOverHappened(int x, int y);

	/// <summary>Type of CtrlLedger.Scrolled.</summary>
	public delegate void ScrolledHappened();
}

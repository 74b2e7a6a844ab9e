using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace Library
{
	/// <summary>Type of CtrlLedger.Scrolled. NAME GUESSED.</summary>
	public delegate void ScrolledHappened();
}

using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace Library
{
	/// <summary>Type of ProdForm.DoAction. NAME GUESSED.</summary>
	public delegate object ProdFormDoAction(string action);
}

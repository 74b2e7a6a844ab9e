// Replacement of the maker's Library.FormOutputMode (as the form and the canvas use it).
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace Library
{
	public enum FormOutputMode { ModalDLL }
}

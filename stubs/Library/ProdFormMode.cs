using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace Library
{
	public enum ProdFormMode { Demo, Full, Compact, Remote, Fast, New, Edit, LibraryHome, LibraryStrand }
}

// Replacement of the maker's Library.CanvasSigCap (as the form and the canvas use it).
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace Library
{
	public class CanvasSigCap
	{
		public bool signed;
		public Bitmap bitmap;
	}
}

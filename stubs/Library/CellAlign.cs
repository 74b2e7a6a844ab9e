using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace Library
{
	public static class CellAlign
	{
		public const int Center = 1;
		public const int Right = 2;
	}
}

using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace Library
{
	public class ResFileDirEntry
	{
		public string Name { get { throw new NotImplementedException(); } }
	}
}

using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace Library
{
	public class ResFileDir
	{
		public ResFileDirEntry[] Directory { get { throw new NotImplementedException(); } }
	}
}

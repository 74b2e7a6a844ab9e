using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace Library
{
	public class StringTable
	{
		public string this[string key] { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }   // set used only through LangStrTable
	}
}

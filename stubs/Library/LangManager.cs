using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace Library
{
	public static class LangManager
	{
		public static void PullControl(XmlElement lang, Control control) { throw new NotImplementedException(); }
	}
}

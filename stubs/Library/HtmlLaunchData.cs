using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace Library
{
	public static class HtmlLaunchData
	{
		public static string POST(string url, Packet data) { throw new NotImplementedException(); }
	}
}

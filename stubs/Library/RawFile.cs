using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace Library
{
	public static class RawFile
	{
		public static void Write(string file_name, byte[] data) { throw new NotImplementedException(); }
		public static byte[] Read(string file_name) { throw new NotImplementedException(); }
	}
}

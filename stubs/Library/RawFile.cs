// Replacement of the maker's Library.RawFile: whole files as bytes.
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace Library
{
	public static class RawFile
	{
		public static void Write(string file_name, byte[] data) { System.IO.File.WriteAllBytes(file_name, data); }
		public static byte[] Read(string file_name) { return System.IO.File.ReadAllBytes(file_name); }
	}
}

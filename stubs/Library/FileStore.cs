using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace Library
{
	public static class FileStore
	{
		public static ArrayList Load(string path_to_store, string store_name) { throw new NotImplementedException(); }
	}
}

using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace Library
{
	public class Graph
	{
		public Graph() { }
		public string Name { get { throw new NotImplementedException(); } }
		public string Description { get { throw new NotImplementedException(); } }
		public string Layout { get { throw new NotImplementedException(); } }
		public void FileIn(string file_name) { throw new NotImplementedException(); }
		public void FileOut(string file_name) { throw new NotImplementedException(); }
	}
}

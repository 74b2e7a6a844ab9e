using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace Library
{
	/// <summary>Type of FormShow.TheShow. NAME GUESSED.</summary>
	public class ShowPresent
	{
		public void FileIn(string file_name) { throw new NotImplementedException(); }
	}
}

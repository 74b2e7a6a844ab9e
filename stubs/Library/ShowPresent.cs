// Replacement of the maker's presentation of FormShow (name guessed): the pages of a tutorial
// file, a text file whose pages are separated by lines holding only "----".
using System;
using System.Collections;
using System.IO;

namespace Library
{
	public class ShowPresent
	{
		private ArrayList pages = new ArrayList();

		public ArrayList Pages { get { return pages; } }

		public void FileIn(string file_name)
		{
			pages.Clear();
			string page = string.Empty;
			foreach (string line in File.ReadAllLines(file_name)) {
				if (line.Trim() == "----") {
					pages.Add(page.Trim());
					page = string.Empty;
				} else {
					page += line + Environment.NewLine;
				}
			}
			if (page.Trim().Length > 0) {pages.Add(page.Trim());}
		}
	}
}

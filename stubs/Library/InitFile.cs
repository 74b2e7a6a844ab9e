using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace Library
{
	public class InitFile
	{
		public InitFile() { }
		public InitFile Parent { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }   // used: set
		public void FileLoad(string file_name) { throw new NotImplementedException(); }
		public void FileSave(string file_name) { throw new NotImplementedException(); }
		public void FileText(string text) { throw new NotImplementedException(); }
		public bool Exists(string key) { throw new NotImplementedException(); }
		public string GetString(string key) { throw new NotImplementedException(); }
		public int GetInt32(string key) { throw new NotImplementedException(); }
		public bool GetBoolean(string key) { throw new NotImplementedException(); }
		public void TokenSet(string key, object value) { throw new NotImplementedException(); }
		public void TokenClear(string key) { throw new NotImplementedException(); }
		public void FormLoad(Form form) { throw new NotImplementedException(); }
		public void FormSave(Form form) { throw new NotImplementedException(); }
	}
}

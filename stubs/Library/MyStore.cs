using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace Library
{
	public class MyStore
	{
		public MyStore() { }
		public string TheGate { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }    // used: set
		public string TheBuild { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }   // used: set
		public string FileDir { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }    // used: set
		public bool CanDef { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }       // used: set
		public string DefName { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
		public ArrayList Columns { get { throw new NotImplementedException(); } }
		public string PathToStore { get { throw new NotImplementedException(); } }
		public void Make() { throw new NotImplementedException(); }
		public void Backup(Form owner, InitFile init, XmlElement lang, float font_factor) { throw new NotImplementedException(); }
		public void Restore(Form owner, InitFile init, XmlElement lang, float font_factor) { throw new NotImplementedException(); }
		public string Select(Form owner, InitFile init, XmlElement lang, float font_factor) { throw new NotImplementedException(); }
		public string NameTag(Form owner, InitFile init, XmlElement lang, float font_factor) { throw new NotImplementedException(); }
		public ArrayList Load(Form owner, InitFile init, XmlElement lang, float font_factor, string name) { throw new NotImplementedException(); }
		public void Save(Form owner, InitFile init, XmlElement lang, float font_factor, string name, ArrayList data) { throw new NotImplementedException(); }
	}
}

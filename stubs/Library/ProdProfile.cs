using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace Library
{
	public class ProdProfile
	{
		public ProdProfile() { }
		public string Root { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
		public Packet Global { get { throw new NotImplementedException(); } }
		public void LoadService(Form the_parent, ProxySetup proxy_setup, string service_url, int service_timeout, string service_gate, string service_key) { throw new NotImplementedException(); }
		public void MarkupIn(string markup, string root_tag) { throw new NotImplementedException(); }
		public string MarkupOut(bool with_root) { throw new NotImplementedException(); }
		public string[] ListRecord(string path) { throw new NotImplementedException(); }
		public void DropRecord(string record) { throw new NotImplementedException(); }
		public bool Exists(string key) { throw new NotImplementedException(); }
		public object GetData(string key) { throw new NotImplementedException(); }
		public void SetData(string key, object value) { throw new NotImplementedException(); }
		public string GetString(string key) { throw new NotImplementedException(); }
		public int GetInt32(string key) { throw new NotImplementedException(); }
		public decimal GetDecimal(string key) { throw new NotImplementedException(); }
		public bool GetBoolean(string key) { throw new NotImplementedException(); }
	}
}

using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace Library
{
	public class Packet
	{
		public Packet() { }
		public object Tag { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
		public object this[string key] { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
		public object this[string key, int index] { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }   // used: set
		public void Reset() { throw new NotImplementedException(); }
		public void Import(Packet source) { throw new NotImplementedException(); }
		public void Import(Packet source, bool flag) { throw new NotImplementedException(); }
		public void MarkupIn(string markup, string root_tag) { throw new NotImplementedException(); }
		public string MarkupOut(string root_tag) { throw new NotImplementedException(); }   // added by the core helper; here until it lands
		public bool TestValue(string key) { throw new NotImplementedException(); }
		public bool TestArray(string key) { throw new NotImplementedException(); }
		public int SizeArray(string key) { throw new NotImplementedException(); }
		public string[] ListValue() { throw new NotImplementedException(); }
		public string GetString(string key) { throw new NotImplementedException(); }
		public string GetString(string key, int index) { throw new NotImplementedException(); }
		public int GetInt32(string key) { throw new NotImplementedException(); }
		public decimal GetDecimal(string key) { throw new NotImplementedException(); }
		public decimal GetDecimal(string key, int index) { throw new NotImplementedException(); }
		public bool GetBoolean(string key) { throw new NotImplementedException(); }
		public bool GetBoolean(string key, int index) { throw new NotImplementedException(); }
		public DateTime GetDateTime(string key) { throw new NotImplementedException(); }
		public Packet GetPacket(string key) { throw new NotImplementedException(); }
		public Packet GetPacket(string key, int index) { throw new NotImplementedException(); }
		public byte[] GetFile(string key) { throw new NotImplementedException(); }
		public byte[] GetFile(string key, int index) { throw new NotImplementedException(); }
		public void PushArrayList(string key, ArrayList list) { throw new NotImplementedException(); }
		public ArrayList PullArrayList(string key) { throw new NotImplementedException(); }
	}
}

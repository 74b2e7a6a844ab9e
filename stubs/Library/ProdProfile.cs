// Replacement of the Library ProdProfile: the product profile database read from "_*.XML" markup.
// <Profile><Global>(Packet markup)</Global><Product ID="X"><Name>..</Name><Age ID=""><Mode>0</Mode></Age></Product></Profile>
// An element with an ID attribute is a section "Name(ID)"; one without is a field. Keys are
// "Section(ID).Section(ID).Field", relative to Root; "Section(ID).Root" tests that the section exists.
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Xml;

namespace Library
{
	public class ProdProfile
	{
		XmlDocument doc = new XmlDocument();
		XmlElement top;
		Packet global = new Packet();
		string root = string.Empty;

		public ProdProfile() {
			top = doc.CreateElement("Profile");
			doc.AppendChild(top);
		}
		public string Root { get { return root; } set { root = value ?? string.Empty; } }
		public Packet Global { get { return global; } }

		// Stand-in: profiles from the web service (ProxyMode.Server) are not available here.
		public void LoadService(Form the_parent, ProxySetup proxy_setup, string service_url, int service_timeout, string service_gate, string service_key) {
			throw new NotSupportedException("Loading profiles from the service is not supported.");
		}

		// Adds the records of one profile text; a record already held under the same name is replaced,
		// and <Global> is merged into Global.
		public void MarkupIn(string markup, string root_tag) {
			XmlDocument d = new XmlDocument();
			d.LoadXml(markup);
			XmlElement src = d.DocumentElement;
			if (src.Name != root_tag) {
				src = d.GetElementsByTagName(root_tag)[0] as XmlElement;
				if (src == null) {throw new FormatException("No <" + root_tag + "> element in profile markup.");}
			}
			foreach (XmlNode n in src.ChildNodes) {
				XmlElement e = n as XmlElement;
				if (e == null) {continue;}
				if (e.Name == "Global" && !e.HasAttribute("ID")) {
					global.ReadElement(e);
					continue;
				}
				XmlElement old = Child(top, e.Name, e.HasAttribute("ID") ? e.GetAttribute("ID") : null);
				if (old != null) {top.RemoveChild(old);}
				top.AppendChild(doc.ImportNode(e, true));
			}
		}
		public string MarkupOut(bool with_root) {
			StringBuilder sb = new StringBuilder();
			if (with_root) {sb.Append("<Profile>");}
			if (!global.IsEmpty) {sb.Append(global.MarkupOut("Global"));}
			foreach (XmlNode n in top.ChildNodes) {sb.Append(n.OuterXml);}
			if (with_root) {sb.Append("</Profile>");}
			return sb.ToString();
		}

		// Names of the sections under path ("" = the records), each usable as Root.
		public string[] ListRecord(string path) {
			List<string> list = new List<string>();
			XmlElement sec = path.Length == 0 ? top : Section(Split(path), 0);
			if (sec != null) {
				foreach (XmlNode n in sec.ChildNodes) {
					XmlElement e = n as XmlElement;
					if (e != null && e.HasAttribute("ID")) {
						list.Add((path.Length > 0 ? path + "." : string.Empty) + e.Name + "(" + e.GetAttribute("ID") + ")");
					}
				}
			}
			return list.ToArray();
		}
		public void DropRecord(string record) {
			XmlElement sec = Section(Split(record), 0);
			if (sec != null && sec != top) {sec.ParentNode.RemoveChild(sec);}
		}

		public bool Exists(string key) {
			string[] part = Split(Full(key));
			string last = part[part.Length - 1];
			if (last == "Root") {return Section(part, 1) != null || Field(part) != null;}
			return Field(part) != null || (last.EndsWith(")") && Section(part, 0) != null);
		}
		// null when absent; a field typed DateTime comes back as a DateTime, any other as its text.
		public object GetData(string key) {
			XmlElement e = Field(Split(Full(key)));
			if (e == null) {return null;}
			if (e.GetAttribute("type") == "DateTime") {return Packet.ToDate(e.InnerText.Trim());}
			return e.InnerText;
		}
		// Sets a field of an existing section; the field is made when missing.
		public void SetData(string key, object value) {
			string[] part = Split(Full(key));
			XmlElement sec = Section(part, 1);
			if (sec == null) {throw new ArgumentException("No profile section for " + key);}
			XmlElement e = Field(part);
			if (e == null) {e = (XmlElement)sec.AppendChild(doc.CreateElement(part[part.Length - 1]));}
			e.InnerText = Packet.ToStr(value);
			if (value is DateTime) {e.SetAttribute("type", "DateTime");} else {e.RemoveAttribute("type");}
		}
		public string GetString(string key) { return Packet.ToStr(GetData(key)); }
		public int GetInt32(string key) { return Packet.ToInt(GetData(key)); }
		public decimal GetDecimal(string key) { return Packet.ToDec(GetData(key)); }
		public bool GetBoolean(string key) { return Packet.ToBool(GetData(key)); }

		//----- KEY PATHS -----//

		string Full(string key) { return root.Length > 0 ? root + "." + key : key; }
		// Splits at the dots outside parentheses: "A(x.y).B().C" gives A(x.y), B(), C.
		static string[] Split(string key) {
			List<string> list = new List<string>();
			int depth = 0, start = 0;
			for (int i = 0; i < key.Length; i++) {
				if (key[i] == '(') {depth++;} else if (key[i] == ')') {depth--;}
				else if (key[i] == '.' && depth == 0) {list.Add(key.Substring(start, i - start)); start = i + 1;}
			}
			list.Add(key.Substring(start));
			return list.ToArray();
		}
		// The section named by part[0 .. Length-drop-1]; each part must be "Name(ID)".
		XmlElement Section(string[] part, int drop) {
			XmlElement sec = top;
			for (int i = 0; i < part.Length - drop && sec != null; i++) {
				int k = part[i].IndexOf('(');
				if (k < 0 || !part[i].EndsWith(")")) {return null;}
				sec = Child(sec, part[i].Substring(0, k), part[i].Substring(k + 1, part[i].Length - k - 2));
			}
			return sec;
		}
		XmlElement Field(string[] part) {
			string last = part[part.Length - 1];
			if (last.IndexOf('(') >= 0) {return null;}
			XmlElement sec = Section(part, 1);
			return sec == null ? null : Child(sec, last, null);
		}
		// Child element by name; id null means a field (no ID attribute), otherwise the section with that ID.
		static XmlElement Child(XmlElement parent, string name, string id) {
			foreach (XmlNode n in parent.ChildNodes) {
				XmlElement e = n as XmlElement;
				if (e == null || e.Name != name || e.HasAttribute("ID") != (id != null)) {continue;}
				if (id == null || string.Compare(e.GetAttribute("ID"), id, true) == 0) {return e;}
			}
			return null;
		}
	}
}

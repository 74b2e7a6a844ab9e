// Replacement of the Library Packet: the data bag FormEIA, the engines and the case store share.
// Scalars and arrays are kept apart by key; a getter on a missing key gives the type's default.
// Markup: <Root tag="In"><Key type="Decimal">5</Key><Key i="0">a</Key><Sub><X>1</X></Sub></Root>.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Xml;

namespace Library
{
	public class Packet
	{
		static readonly CultureInfo inv = CultureInfo.InvariantCulture;
		Dictionary<string, object> values = new Dictionary<string, object>();
		Dictionary<string, ArrayList> arrays = new Dictionary<string, ArrayList>();

		public Packet() { }
		public object Tag { get; set; }

		public object this[string key] {
			get { object v; values.TryGetValue(key, out v); return v; }
			set { values[key] = value; }
		}
		public object this[string key, int index] {
			get { ArrayList a; return arrays.TryGetValue(key, out a) && index >= 0 && index < a.Count ? a[index] : null; }
			set {
				ArrayList a;
				if (!arrays.TryGetValue(key, out a)) {a = new ArrayList(); arrays[key] = a;}
				while (a.Count <= index) {a.Add(null);}
				a[index] = value;
			}
		}

		public void Reset() {
			values.Clear();
			arrays.Clear();
		}
		// Copies every key of source in (replacing same-named keys); nested packets are copied too.
		public void Import(Packet source) {
			if (source == null || source == this) {return;}
			foreach (KeyValuePair<string, object> kv in source.values) {values[kv.Key] = Copy(kv.Value);}
			foreach (KeyValuePair<string, ArrayList> kv in source.arrays) {
				ArrayList a = new ArrayList();
				foreach (object v in kv.Value) {a.Add(Copy(v));}
				arrays[kv.Key] = a;
			}
		}
		public void Import(Packet source, bool flag) { Import(source); }
		static object Copy(object v) {
			Packet p = v as Packet;
			if (p == null) {return v;}
			Packet c = new Packet();
			c.Tag = p.Tag;
			c.Import(p);
			return c;
		}

		public bool TestValue(string key) { return values.ContainsKey(key); }
		public bool TestArray(string key) { return arrays.ContainsKey(key); }
		public int SizeArray(string key) { ArrayList a; return arrays.TryGetValue(key, out a) ? a.Count : 0; }
		internal bool IsEmpty { get { return values.Count == 0 && arrays.Count == 0; } }
		public string[] ListValue() { return new List<string>(values.Keys).ToArray(); }

		public string GetString(string key) { return ToStr(this[key]); }
		public string GetString(string key, int index) { return ToStr(this[key, index]); }
		public int GetInt32(string key) { return ToInt(this[key]); }
		public decimal GetDecimal(string key) { return ToDec(this[key]); }
		public decimal GetDecimal(string key, int index) { return ToDec(this[key, index]); }
		public bool GetBoolean(string key) { return ToBool(this[key]); }
		public bool GetBoolean(string key, int index) { return ToBool(this[key, index]); }
		public DateTime GetDateTime(string key) { return ToDate(this[key]); }
		public Packet GetPacket(string key) { return this[key] as Packet ?? new Packet(); }
		public Packet GetPacket(string key, int index) { return this[key, index] as Packet ?? new Packet(); }
		public byte[] GetFile(string key) { return ToFile(this[key]); }
		public byte[] GetFile(string key, int index) { return ToFile(this[key, index]); }

		// An empty list removes the array key.
		public void PushArrayList(string key, ArrayList list) {
			arrays.Remove(key);
			if (list != null && list.Count > 0) {arrays[key] = new ArrayList(list);}
		}
		public ArrayList PullArrayList(string key) {
			ArrayList a;
			return arrays.TryGetValue(key, out a) ? new ArrayList(a) : new ArrayList();
		}

		//----- CONVERSIONS (shared with ProdProfile) -----//

		internal static string ToStr(object v) {
			if (v == null) {return string.Empty;}
			if (v is DateTime) {return DateText((DateTime)v);}
			return Convert.ToString(v, inv);
		}
		internal static decimal ToDec(object v) {
			if (v == null) {return 0m;}
			if (v is string) {
				decimal d;
				return decimal.TryParse(((string)v).Trim(), NumberStyles.Any, inv, out d) ? d : (ToBoolText((string)v) ? 1m : 0m);
			}
			try {return Convert.ToDecimal(v, inv);} catch {return 0m;}
		}
		internal static int ToInt(object v) {
			if (v is int) {return (int)v;}
			try {return (int)decimal.Truncate(ToDec(v));} catch {return 0;}
		}
		internal static bool ToBool(object v) {
			if (v is bool) {return (bool)v;}
			if (v is string) {return ToBoolText((string)v) || ToDec(v) != 0m;}
			return v != null && !(v is Packet) && ToDec(v) != 0m;
		}
		static bool ToBoolText(string s) {
			s = s.Trim();
			return string.Compare(s, "true", true) == 0 || string.Compare(s, "yes", true) == 0;
		}
		internal static DateTime ToDate(object v) {
			if (v is DateTime) {return (DateTime)v;}
			DateTime d;
			if (v is string && DateTime.TryParse((string)v, inv, DateTimeStyles.None, out d)) {return d;}
			return DateTime.MinValue;
		}
		static byte[] ToFile(object v) {
			if (v is byte[]) {return (byte[])v;}
			if (v is string) {try {return Convert.FromBase64String((string)v);} catch {}}
			return new byte[0];
		}
		internal static string DateText(DateTime d) {
			return d.ToString(d.TimeOfDay.Ticks == 0 ? "yyyy-MM-dd" : "yyyy-MM-ddTHH:mm:ss.fffffff", inv);
		}

		//----- MARKUP -----//

		// Reads the element named root_tag (the document root, or the first one inside it) and adds its keys.
		public void MarkupIn(string markup, string root_tag) {
			XmlDocument doc = new XmlDocument();
			doc.PreserveWhitespace = true;
			doc.LoadXml(markup);
			XmlElement root = doc.DocumentElement;
			if (root.Name != root_tag) {
				root = doc.GetElementsByTagName(root_tag)[0] as XmlElement;
				if (root == null) {throw new FormatException("No <" + root_tag + "> element in packet markup.");}
			}
			ReadElement(root);
		}
		internal void ReadElement(XmlElement root) {
			if (root.HasAttribute("tag")) {Tag = root.GetAttribute("tag");}
			foreach (XmlNode n in root.ChildNodes) {
				XmlElement e = n as XmlElement;
				if (e == null) {continue;}
				object v = ReadValue(e);
				if (e.HasAttribute("i")) {
					this[e.Name, int.Parse(e.GetAttribute("i"), inv)] = v;
				} else {
					this[e.Name] = v;
				}
			}
		}
		static object ReadValue(XmlElement e) {
			string type = e.GetAttribute("type");
			string text = e.InnerText;
			switch (type) {
				case "": break;
				case "String": return text;
				case "Packet": break;
				case "File": return Convert.FromBase64String(text);
				case "DateTime": return DateTime.Parse(text, inv);
				case "Boolean": return ToBoolText(text) || text.Trim() == "1";
				case "String[]":
					List<string> list = new List<string>();
					foreach (XmlNode n in e.ChildNodes) {if (n is XmlElement) {list.Add(n.InnerText);}}
					return list.ToArray();
				default: return Convert.ChangeType(text.Trim(), Type.GetType("System." + type, true), inv);
			}
			bool nested = type == "Packet";
			foreach (XmlNode n in e.ChildNodes) {if (n is XmlElement) {nested = true;}}
			if (!nested) {return text;}
			Packet p = new Packet();
			p.ReadElement(e);
			return p;
		}

		// Writes the packet as markup that MarkupIn(text, root_tag) reads back with the same keys and types.
		public string MarkupOut(string root_tag) {
			StringBuilder sb = new StringBuilder();
			XmlWriterSettings ws = new XmlWriterSettings();
			ws.OmitXmlDeclaration = true;
			ws.NewLineHandling = NewLineHandling.Entitize;
			ws.ConformanceLevel = ConformanceLevel.Fragment;
			using (XmlWriter w = XmlWriter.Create(sb, ws)) {WriteElement(w, root_tag, null, this, true);}
			return sb.ToString();
		}
		void WriteKeys(XmlWriter w) {
			foreach (KeyValuePair<string, object> kv in values) {WriteElement(w, kv.Key, null, kv.Value, false);}
			foreach (KeyValuePair<string, ArrayList> kv in arrays) {
				for (int i = 0; i < kv.Value.Count; i++) {
					if (kv.Value[i] != null) {WriteElement(w, kv.Key, i.ToString(inv), kv.Value[i], false);}
				}
			}
		}
		static void WriteElement(XmlWriter w, string name, string index, object v, bool root) {
			w.WriteStartElement(name);
			if (index != null) {w.WriteAttributeString("i", index);}
			Packet p = v as Packet;
			if (p != null) {
				if (root && p.Tag is string) {w.WriteAttributeString("tag", (string)p.Tag);}
				if (!root) {w.WriteAttributeString("type", "Packet");}
				p.WriteKeys(w);
			} else if (v is byte[]) {
				w.WriteAttributeString("type", "File");
				w.WriteString(Convert.ToBase64String((byte[])v));
			} else if (v is string[]) {
				w.WriteAttributeString("type", "String[]");
				foreach (string s in (string[])v) {w.WriteElementString("Item", s ?? string.Empty);}
			} else if (v is DateTime) {
				w.WriteAttributeString("type", "DateTime");
				w.WriteString(DateText((DateTime)v));
			} else if (v is IConvertible && !(v is string) && !(v is Enum)) {
				w.WriteAttributeString("type", v.GetType().Name);
				w.WriteString(ToStr(v));
			} else {
				w.WriteString(ToStr(v));
			}
			w.WriteEndElement();
		}
	}
}

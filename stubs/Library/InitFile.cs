// Replacement of the Library InitFile: settings kept as "Key=Value" lines (";" starts a comment
// line); a key missing here is looked up in Parent. Values are single lines.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace Library
{
	public class InitFile
	{
		Dictionary<string, string> tokens = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		public InitFile() { }
		public InitFile Parent { get; set; }

		public void FileLoad(string file_name) { FileText(File.ReadAllText(file_name)); }
		public void FileSave(string file_name) {
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, string> kv in tokens) {sb.Append(kv.Key).Append('=').Append(kv.Value).Append("\r\n");}
			File.WriteAllText(file_name, sb.ToString());
		}
		public void FileText(string text) {
			foreach (string raw in text.Split('\n')) {
				string line = raw.Trim();
				int k = line.IndexOf('=');
				if (line.Length == 0 || line.StartsWith(";") || k <= 0) {continue;}
				tokens[line.Substring(0, k).Trim()] = line.Substring(k + 1).Trim();
			}
		}

		public bool Exists(string key) { return tokens.ContainsKey(key) || (Parent != null && Parent.Exists(key)); }
		public string GetString(string key) {
			string v;
			if (tokens.TryGetValue(key, out v)) {return v;}
			return Parent != null ? Parent.GetString(key) : string.Empty;
		}
		public int GetInt32(string key) { return Packet.ToInt(GetString(key)); }
		public bool GetBoolean(string key) { return Packet.ToBool(GetString(key)); }
		public void TokenSet(string key, object value) {
			tokens[key] = Packet.ToStr(value).Replace("\r", " ").Replace("\n", " ");
		}
		public void TokenClear(string key) { tokens.Remove(key); }

		// The form's place is kept under "<Name>.Left/Top/Width/Height/State"; a place off every screen is ignored.
		public void FormLoad(Form form) {
			string name = FormName(form);
			if (!Exists(name + ".Width")) {return;}
			Rectangle r = new Rectangle(GetInt32(name + ".Left"), GetInt32(name + ".Top"), GetInt32(name + ".Width"), GetInt32(name + ".Height"));
			if (r.Width <= 0 || r.Height <= 0) {return;}
			foreach (Screen s in Screen.AllScreens) {
				if (s.WorkingArea.IntersectsWith(r)) {
					form.StartPosition = FormStartPosition.Manual;
					form.Bounds = r;
					break;
				}
			}
			if (GetString(name + ".State") == FormWindowState.Maximized.ToString()) {form.WindowState = FormWindowState.Maximized;}
		}
		public void FormSave(Form form) {
			string name = FormName(form);
			Rectangle r = form.WindowState == FormWindowState.Normal ? form.Bounds : form.RestoreBounds;
			TokenSet(name + ".Left", r.Left);
			TokenSet(name + ".Top", r.Top);
			TokenSet(name + ".Width", r.Width);
			TokenSet(name + ".Height", r.Height);
			TokenSet(name + ".State", form.WindowState == FormWindowState.Minimized ? FormWindowState.Normal : form.WindowState);
		}
		static string FormName(Form form) { return form.Name.Length > 0 ? form.Name : form.GetType().Name; }
	}
}

// Replacement of the maker's Library.MyStore: the saved cases of one user, kept as files in the
// per-user work folder (WorkPath) under FileDir, with the Open, name, Backup and Restore dialogs.
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;

namespace Library
{
	public class MyStore
	{
		private ArrayList columns = new ArrayList();
		private string def_name = string.Empty;
		// The description typed with the last name asked for, saved with that name.
		private string ask_name = string.Empty;
		private string ask_description = string.Empty;

		public MyStore() { }
		public string TheGate { get; set; }
		public string TheBuild { get; set; }
		public string FileDir { get; set; }
		public bool CanDef { get; set; }
		public string DefName { get { return def_name; } set { def_name = (value == null) ? string.Empty : value; } }
		/// <summary>The columns of the Open list: "Heading\tPacketTag/Key", or "Heading" alone for a
		/// value kept with the case itself (its Description).</summary>
		public ArrayList Columns { get { return columns; } }

		public string PathToStore
		{
			get { return WorkPath.FolderBuild(WorkPathType.Regional, TheGate, TheBuild) + FileDir + Path.DirectorySeparatorChar; }
		}

		public void Make()
		{
			Directory.CreateDirectory(PathToStore);
		}

		public void Backup(Form owner, InitFile init, XmlElement lang, float font_factor)
		{
			SortedList cases = FileStore.ReadAll(PathToStore);
			if (cases.Count == 0) {
				Tell(owner, "There are no saved cases to back up.", MessageBoxIcon.Information, font_factor, lang);
				return;
			}
			using (SaveFileDialog dialog = new SaveFileDialog()) {
				dialog.Title = "Backup";
				dialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
				dialog.Filter = "Case backup (*.NETBackup)|*.NETBackup|All files (*.*)|*.*";
				dialog.FileName = "Cases " + DateTime.Today.ToString("yyyy-MM-dd") + ".NETBackup";
				if (dialog.ShowDialog(owner) != DialogResult.OK) {return;}
				StringBuilder text = new StringBuilder("<Backup>");
				foreach (XmlElement root in cases.Values) {text.Append(root.OuterXml);}
				text.Append("</Backup>");
				try {
					File.WriteAllText(dialog.FileName, text.ToString(), Encoding.UTF8);
				} catch (Exception exp) {
					Tell(owner, "The backup could not be written.\n" + exp.Message, MessageBoxIcon.Error, font_factor, lang);
					return;
				}
				Tell(owner, cases.Count + " saved cases were backed up.", MessageBoxIcon.Information, font_factor, lang);
			}
		}

		public void Restore(Form owner, InitFile init, XmlElement lang, float font_factor)
		{
			using (OpenFileDialog dialog = new OpenFileDialog()) {
				dialog.Title = "Restore";
				dialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
				dialog.Filter = "Case backup (*.NETBackup)|*.NETBackup|All files (*.*)|*.*";
				if (dialog.ShowDialog(owner) != DialogResult.OK) {return;}
				ArrayList cases = new ArrayList();
				try {
					XmlDocument doc = new XmlDocument();
					doc.Load(dialog.FileName);
					if (doc.DocumentElement.Name != "Backup") {throw new InvalidDataException("This file is not a backup of saved cases.");}
					foreach (XmlNode node in doc.DocumentElement.ChildNodes) {
						XmlElement root = node as XmlElement;
						if (root != null && root.Name == "Store" && root.GetAttribute("Name").Trim().Length > 0) {cases.Add(root);}
					}
				} catch (Exception exp) {
					Tell(owner, "The backup could not be read.\n" + exp.Message, MessageBoxIcon.Error, font_factor, lang);
					return;
				}
				if (MyMessageBox.Show(owner, "Restore " + cases.Count + " saved cases? Saved cases with the same names are replaced.",
					"Restore", MessageBoxButtons.YesNo, MessageBoxIcon.Question, font_factor, lang) != DialogResult.Yes) {return;}
				try {
					foreach (XmlElement root in cases) {FileStore.Write(PathToStore, root.OuterXml);}
				} catch (Exception exp) {
					Tell(owner, "The saved cases could not be restored.\n" + exp.Message, MessageBoxIcon.Error, font_factor, lang);
					return;
				}
				Tell(owner, cases.Count + " saved cases were restored.", MessageBoxIcon.Information, font_factor, lang);
			}
		}

		/// <summary>The Open dialog: the saved cases with the Columns; the chosen name, or "" on Cancel.
		/// With CanDef, the Default button makes the selected case the one a new case starts from
		/// (pressed again on it, there is no default).</summary>
		public string Select(Form owner, InitFile init, XmlElement lang, float font_factor)
		{
			SortedList cases = FileStore.ReadAll(PathToStore);
			using (Form form = new Form()) {
				SmallDialog.Frame(form, "Open", font_factor, 560, 320);
				ListView list = new ListView();
				list.Name = "ListStore";
				list.Dock = DockStyle.Fill;
				list.View = View.Details;
				list.FullRowSelect = true;
				list.MultiSelect = false;
				list.HideSelection = false;
				list.Columns.Add("Name", 120);
				foreach (string column in columns) {list.Columns.Add(column.Split('\t')[0], 100);}
				foreach (DictionaryEntry one in cases) {
					ListViewItem item = new ListViewItem((string)one.Key);
					ArrayList packets = FileStore.Packets((XmlElement)one.Value);
					foreach (string column in columns) {item.SubItems.Add(Cell((XmlElement)one.Value, packets, column));}
					list.Items.Add(item);
				}
				Button open = SmallDialog.Button("Open", DialogResult.OK);
				Button mark = SmallDialog.Button("Default", DialogResult.None);
				open.Enabled = false;
				mark.Enabled = false;
				mark.Visible = CanDef;
				list.SelectedIndexChanged += (s, e) => {
					open.Enabled = list.SelectedItems.Count > 0;
					mark.Enabled = open.Enabled;
				};
				list.DoubleClick += (s, e) => { if (list.SelectedItems.Count > 0) {form.DialogResult = DialogResult.OK;} };
				mark.Click += (s, e) => {
					string name = list.SelectedItems[0].Text;
					DefName = (String.Compare(name, DefName, true) == 0) ? string.Empty : name;
					MarkDefault(list);
				};
				MarkDefault(list);
				form.Controls.Add(list);
				SmallDialog.Buttons(form, open, SmallDialog.Button("Cancel", DialogResult.Cancel), mark);
				if (lang != null) {LangManager.PullControl(lang, form);}
				if (form.ShowDialog(owner) == DialogResult.OK && list.SelectedItems.Count > 0) {
					return list.SelectedItems[0].Text;
				}
			}
			return string.Empty;
		}

		/// <summary>Asks a name (and a description) to save the case under; "" on Cancel. A name
		/// already saved is taken only when OK is pressed again after a warning.</summary>
		public string NameTag(Form owner, InitFile init, XmlElement lang, float font_factor)
		{
			using (Form form = new Form()) {
				SmallDialog.Frame(form, "Save As", font_factor, 360, 170);
				TableLayoutPanel grid = new TableLayoutPanel();
				grid.Dock = DockStyle.Fill;
				grid.ColumnCount = 2;
				grid.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
				grid.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
				TextBox name = new TextBox();
				name.Name = "TextName";
				name.Dock = DockStyle.Fill;
				TextBox description = new TextBox();
				description.Name = "TextDescription";
				description.Dock = DockStyle.Fill;
				Label l1 = new Label(); l1.Text = "Name"; l1.AutoSize = true;
				Label l2 = new Label(); l2.Text = "Description"; l2.AutoSize = true;
				grid.Controls.Add(l1, 0, 0); grid.Controls.Add(name, 1, 0);
				grid.Controls.Add(l2, 0, 1); grid.Controls.Add(description, 1, 1);
				form.Controls.Add(grid);
				Label warn = SmallDialog.Label(string.Empty, DockStyle.Bottom);
				warn.Name = "LabelReplace";
				warn.Height = (int)(form.Font.Height * 2.5f);
				form.Controls.Add(warn);
				Button ok = SmallDialog.Button("OK", DialogResult.None);
				ok.Enabled = false;
				name.TextChanged += (s, e) => {
					ok.Enabled = name.Text.Trim().Length > 0;
					warn.Text = string.Empty;
				};
				// A name already saved is taken only when OK is pressed again after the warning.
				ok.Click += (s, e) => {
					if (warn.Text.Length == 0 && File.Exists(FileStore.FileName(PathToStore, name.Text))) {
						warn.Text = "A case named \"" + name.Text.Trim() + "\" is already saved. Press OK again to replace it.";
						// The label, and the dialog with it, grow to the height of the wrapped text.
						int height = TextRenderer.MeasureText(warn.Text, warn.Font, new Size(warn.Width - warn.Padding.Horizontal, 0), TextFormatFlags.WordBreak).Height + warn.Padding.Vertical;
						form.Height += Math.Max(0, height - warn.Height);
						warn.Height = Math.Max(warn.Height, height);
						return;
					}
					form.DialogResult = DialogResult.OK;
				};
				SmallDialog.Buttons(form, ok, SmallDialog.Button("Cancel", DialogResult.Cancel));
				if (lang != null) {LangManager.PullControl(lang, form);}
				if (form.ShowDialog(owner) == DialogResult.OK) {
					ask_name = name.Text.Trim();
					ask_description = description.Text.Trim();
					return ask_name;
				}
			}
			return string.Empty;
		}

		/// <summary>The packets saved under the name; on failure the user is told and the list is empty.</summary>
		public ArrayList Load(Form owner, InitFile init, XmlElement lang, float font_factor, string name)
		{
			try {
				return FileStore.Load(PathToStore, name);
			} catch (Exception exp) {
				Tell(owner, "The case \"" + name + "\" could not be opened.\n" + exp.Message, MessageBoxIcon.Error, font_factor, lang);
			}
			return new ArrayList();
		}

		/// <summary>Saves the packets under the name, with the description given with that name, or
		/// else the one it was saved with before.</summary>
		public void Save(Form owner, InitFile init, XmlElement lang, float font_factor, string name, ArrayList data)
		{
			string description = string.Empty;
			if (String.Compare(name.Trim(), ask_name, true) == 0) {
				description = ask_description;
			} else {
				try {description = FileStore.Read(FileStore.FileName(PathToStore, name)).GetAttribute("Description");} catch {}
			}
			try {
				FileStore.Write(PathToStore, FileStore.Markup(name, description, data));
			} catch (Exception exp) {
				Tell(owner, "The case \"" + name + "\" could not be saved.\n" + exp.Message, MessageBoxIcon.Error, font_factor, lang);
			}
		}

		/// <summary>The text of a column for a case: the value at "Tag/Key" in the packet of that tag,
		/// or for a heading alone the attribute of that name kept with the case.</summary>
		private static string Cell(XmlElement root, ArrayList packets, string column)
		{
			string[] part = column.Split('\t');
			if (part.Length < 2) {return root.GetAttribute(part[0]);}
			string[] path = part[1].Split('/');
			if (path.Length < 2) {return string.Empty;}
			foreach (Packet p in packets) {
				if (String.Compare((string)p.Tag, path[0], true) == 0) {return p.GetString(path[1]);}
			}
			return string.Empty;
		}

		private void MarkDefault(ListView list)
		{
			foreach (ListViewItem item in list.Items) {
				bool is_def = String.Compare(item.Text, DefName, true) == 0;
				item.Font = new Font(list.Font, is_def ? FontStyle.Bold : FontStyle.Regular);
			}
		}

		private static void Tell(Form owner, string text, MessageBoxIcon icon, float font_factor, XmlElement lang)
		{
			MyMessageBox.Show(owner, text, "Saved Cases", MessageBoxButtons.OK, icon, font_factor, lang);
		}
	}
}

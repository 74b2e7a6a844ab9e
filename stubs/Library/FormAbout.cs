// Replacement of the maker's Library.FormAbout: the About box of a product form, with the picture
// About.BMP from the form's resource file, the version of the form's assembly beside that file,
// the date of the next update check and the company links.
using System;
using System.Collections;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Windows.Forms;

namespace Library
{
	public class FormAbout : Form
	{
		public FormAbout(float font_factor, string res_name, string update_next, ArrayList company_link)
		{
			SmallDialog.Frame(this, "About", font_factor, 380, 260);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			FlowLayoutPanel body = new FlowLayoutPanel();
			body.Dock = DockStyle.Fill;
			body.FlowDirection = FlowDirection.TopDown;
			body.WrapContents = false;
			body.AutoScroll = true;
			body.Padding = new Padding(8);
			Image picture = Picture(res_name);
			if (picture != null) {
				PictureBox box = new PictureBox();
				box.Name = "PictureAbout";
				box.Image = picture;
				box.SizeMode = PictureBoxSizeMode.AutoSize;
				body.Controls.Add(box);
			}
			body.Controls.Add(Line("LabelVersion", "Version " + Version(res_name)));
			if (update_next != null && update_next.Length > 0) {
				body.Controls.Add(Line("LabelUpdate", "Next update check: " + update_next));
			}
			if (company_link != null) {
				foreach (string link in company_link) {
					if (link.Length == 0) {continue;}
					LinkLabel label = new LinkLabel();
					label.Text = link;
					label.AutoSize = true;
					label.LinkClicked += (s, e) => {
						try {Process.Start(link.IndexOf("://") < 0 && link.IndexOf('@') > 0 ? "mailto:" + link : link);} catch {}
					};
					body.Controls.Add(label);
				}
			}
			Controls.Add(body);
			SmallDialog.Buttons(this, SmallDialog.Button("OK", DialogResult.OK));
		}

		private static Label Line(string name, string text)
		{
			Label label = new Label();
			label.Name = name;
			label.Text = text;
			label.AutoSize = true;
			return label;
		}

		/// <summary>The version of the assembly the resource file belongs to (FormEIA.NETRes: FormEIA.dll).</summary>
		private static string Version(string res_name)
		{
			try {
				return AssemblyName.GetAssemblyName(Path.ChangeExtension(res_name, ".dll")).Version.ToString();
			} catch {
				return string.Empty;
			}
		}

		/// <summary>The About.BMP entry of the resource file; none when it is missing or unreadable.</summary>
		private static Image Picture(string res_name)
		{
			try {
				using (ZipArchive zip = new ZipArchive(File.OpenRead(res_name))) {
					foreach (ZipArchiveEntry entry in zip.Entries) {
						if (String.Compare(entry.FullName, "About.BMP", true) == 0) {
							MemoryStream data = new MemoryStream();
							using (Stream s = entry.Open()) {s.CopyTo(data);}
							return new Bitmap(data);
						}
					}
				}
			} catch {}
			return null;
		}
	}
}

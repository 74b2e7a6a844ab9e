// Replacement of the maker's Library.FormDebug: shows the text of a calculation engine's debug file.
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Library
{
	public class FormDebug : Form
	{
		private InitFile init = new InitFile();
		private TextBox text = new TextBox();

		public FormDebug(float font_factor)
		{
			SmallDialog.Frame(this, "Debug", font_factor, 640, 420);
			text.Name = "TextDebug";
			text.Multiline = true;
			text.ReadOnly = true;
			text.WordWrap = false;
			text.ScrollBars = ScrollBars.Both;
			text.Dock = DockStyle.Fill;
			text.Font = new Font(FontFamily.GenericMonospace, Font.Size);
			Controls.Add(text);
			SmallDialog.Buttons(this, SmallDialog.Button("Close", DialogResult.Cancel));
		}

		public InitFile Init { get { return init; } }

		public void FileLoad(string file_name)
		{
			Text = "Debug - " + Path.GetFileName(file_name);
			text.Text = File.ReadAllText(file_name).Replace("\r\n", "\n").Replace("\n", Environment.NewLine);
		}
	}
}

// Replacement of the maker's Library.FormShow: plays a tutorial (ShowPresent) page by page.
using System;
using System.Windows.Forms;

namespace Library
{
	public class FormShow : Form
	{
		private InitFile init = new InitFile();
		private ShowPresent show = new ShowPresent();

		public FormShow() { }
		public InitFile Init { get { return init; } }
		public string RPath { get; set; }
		public ShowPresent TheShow { get { return show; } }

		public void DoShow(Form owner)
		{
			if (show.Pages.Count == 0) {return;}
			SmallDialog.Frame(this, "Tutorial", 1f, 480, 320);
			Label page = SmallDialog.Label(string.Empty, DockStyle.Fill);
			Button back = SmallDialog.Button("Back", DialogResult.None);
			Button next = SmallDialog.Button("Next", DialogResult.None);
			int at = 0;
			Action turn = () => {
				page.Text = (string)show.Pages[at];
				back.Enabled = at > 0;
				next.Enabled = at < show.Pages.Count - 1;
			};
			back.Click += (s, e) => { at--; turn(); };
			next.Click += (s, e) => { at++; turn(); };
			Controls.Add(page);
			SmallDialog.Buttons(this, SmallDialog.Button("Close", DialogResult.Cancel), next, back);
			turn();
			ShowDialog(owner);
		}
	}
}

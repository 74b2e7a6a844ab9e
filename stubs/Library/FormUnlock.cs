// Replacement of the maker's Library.FormUnlock: asks the home-office password and closes with OK
// only when it is the configured one; a wrong one is refused and may be typed again.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Library
{
	public class FormUnlock : Form
	{
		public FormUnlock(float font_factor, string unlock_pass)
		{
			SmallDialog.Frame(this, "Home Office", font_factor, 320, 110);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			Label prompt = SmallDialog.Label("Password", DockStyle.Top);
			prompt.Padding = new Padding(0, 0, 0, 2);
			prompt.Height = Font.Height + 6;
			TextBox pass = new TextBox();
			pass.Name = "TextPassword";
			pass.UseSystemPasswordChar = true;
			pass.Dock = DockStyle.Top;
			Label wrong = SmallDialog.Label(string.Empty, DockStyle.Fill);
			wrong.Name = "LabelWrong";
			wrong.ForeColor = Color.DarkRed;
			Button ok = SmallDialog.Button("OK", DialogResult.None);
			ok.Click += (s, e) => {
				if (unlock_pass != null && unlock_pass.Length > 0 && String.CompareOrdinal(pass.Text, unlock_pass) == 0) {
					DialogResult = DialogResult.OK;
				} else {
					wrong.Text = "The password is not correct.";
					pass.Clear();
					pass.Focus();
				}
			};
			Controls.Add(wrong);
			Controls.Add(pass);
			Controls.Add(prompt);
			SmallDialog.Buttons(this, ok, SmallDialog.Button("Cancel", DialogResult.Cancel));
		}
	}
}

// Part of the replacement of the maker's Library assembly: the frame shared by the small dialogs
// written here (store, about, unlock, debug, update), scaled by the form's font factor.
using System.Drawing;
using System.Windows.Forms;

namespace Library
{
	internal static class SmallDialog
	{
		/// <summary>Sets up a dialog frame: caption, font and client size scaled by the factor.</summary>
		internal static void Frame(Form form, string text, float font_factor, int width, int height)
		{
			if (font_factor <= 0f) {font_factor = 1f;}
			form.Text = text;
			form.Font = new Font(SystemFonts.MessageBoxFont.FontFamily, 8.25f * font_factor);
			form.AutoScaleMode = AutoScaleMode.None;
			form.StartPosition = FormStartPosition.CenterParent;
			form.MinimizeBox = false;
			form.MaximizeBox = false;
			form.ShowInTaskbar = false;
			form.ClientSize = new Size((int)(width * font_factor), (int)(height * font_factor));
			form.Padding = new Padding(6);
		}

		/// <summary>Adds a row of buttons along the bottom, the first at the right; the first is the
		/// accept button, and one giving Cancel is the cancel button.</summary>
		internal static FlowLayoutPanel Buttons(Form form, params Button[] buttons)
		{
			FlowLayoutPanel row = new FlowLayoutPanel();
			row.Dock = DockStyle.Bottom;
			row.FlowDirection = FlowDirection.RightToLeft;
			row.AutoSize = true;
			row.Padding = new Padding(4);
			foreach (Button b in buttons) {
				b.AutoSize = true;
				row.Controls.Add(b);
				if (b.DialogResult == DialogResult.Cancel) {form.CancelButton = b;}
			}
			if (buttons.Length > 0) {form.AcceptButton = buttons[0];}
			form.Controls.Add(row);
			return row;
		}

		internal static Button Button(string text, DialogResult result)
		{
			Button b = new Button();
			b.Text = text;
			b.DialogResult = result;
			b.MinimumSize = new Size(75, 0);
			return b;
		}

		/// <summary>A label that wraps inside the dialog's width.</summary>
		internal static Label Label(string text, DockStyle dock)
		{
			Label l = new Label();
			l.Text = text;
			l.Dock = dock;
			l.AutoSize = false;
			l.Padding = new Padding(6);
			return l;
		}
	}
}

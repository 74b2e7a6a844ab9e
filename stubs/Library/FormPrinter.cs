// Replacement of the maker's Library.FormPrinter: picks one of the installed printers (the default one
// chosen at first).
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace Library
{
	public class FormPrinter : Form
	{
		private InitFile init = new InitFile();
		private Label LabelPrinter;
		private ListBox ListPrinter;
		private Button PushOK, PushCancel;

		public FormPrinter(float font_factor)
		{
			Text = "Print";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Font = new Font(Font.FontFamily, Font.Size * font_factor);
			LabelPrinter = new Label();
			LabelPrinter.Name = "LabelPrinter";
			LabelPrinter.Text = "Printer:";
			LabelPrinter.AutoSize = true;
			LabelPrinter.Location = new Point(12, 12);
			ListPrinter = new ListBox();
			ListPrinter.Name = "ListPrinter";
			ListPrinter.SetBounds(12, 36, 320, 120);
			ListPrinter.DoubleClick += (s, e) => { if (ListPrinter.SelectedIndex >= 0) { DialogResult = DialogResult.OK; Close(); } };
			PushOK = new Button();
			PushOK.Name = "PushOK";
			PushOK.Text = "OK";
			PushOK.DialogResult = DialogResult.OK;
			PushOK.SetBounds(150, 168, 88, 28);
			PushCancel = new Button();
			PushCancel.Name = "PushCancel";
			PushCancel.Text = "Cancel";
			PushCancel.DialogResult = DialogResult.Cancel;
			PushCancel.SetBounds(244, 168, 88, 28);
			AcceptButton = PushOK;
			CancelButton = PushCancel;
			ClientSize = new Size(344, 208);
			Controls.AddRange(new Control[] { LabelPrinter, ListPrinter, PushOK, PushCancel });
			try {
				string choice = new PrinterSettings().PrinterName;
				foreach (string name in PrinterSettings.InstalledPrinters) {
					int k = ListPrinter.Items.Add(name);
					if (name == choice) ListPrinter.SelectedIndex = k;
				}
			} catch {
				// no printing system: the list stays empty and CanOpen says no
			}
			if (ListPrinter.SelectedIndex < 0 && ListPrinter.Items.Count > 0) ListPrinter.SelectedIndex = 0;
		}
		public InitFile Init { get { return init; } }
		/// <summary>Whether there is a printer to choose.</summary>
		public bool CanOpen(Form owner) { return ListPrinter.Items.Count > 0; }
		/// <summary>The chosen printer's name.</summary>
		public string Printer { get { return ListPrinter.SelectedIndex < 0 ? string.Empty : (string)ListPrinter.SelectedItem; } }
	}
}

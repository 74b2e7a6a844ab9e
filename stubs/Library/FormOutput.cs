// Replacement of the maker's Library.FormOutput: a window that shows the pages of a canvas in a CtrlPreview
// (the rolling-returns report).
using System.Drawing;
using System.Windows.Forms;

namespace Library
{
	public class FormOutput : Form
	{
		private InitFile init = new InitFile();
		private FormOutputMode mode;
		private Canvas canvas;
		private CtrlPreview PreviewOutput;
		private Button PushClose;

		public FormOutput(FormOutputMode mode)
		{
			this.mode = mode;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new Size(760, 680);
			PreviewOutput = new CtrlPreview();
			PreviewOutput.Name = "PreviewOutput";
			PreviewOutput.Dock = DockStyle.Fill;
			PushClose = new Button();
			PushClose.Name = "PushClose";
			PushClose.Text = "Close";
			PushClose.Dock = DockStyle.Bottom;
			PushClose.Height = 30;
			PushClose.DialogResult = DialogResult.Cancel;
			CancelButton = PushClose;
			Controls.Add(PreviewOutput);
			Controls.Add(PushClose);
			PreviewOutput.SizeChanged += (s, e) => ShowCanvas();
			Shown += (s, e) => ShowCanvas();
		}
		public InitFile Init { get { return init; } }
		public Canvas TheCanvas { get { return canvas; } set { canvas = value; ShowCanvas(); } }

		private void ShowCanvas()
		{
			if (canvas == null || !Visible || WindowState == FormWindowState.Minimized) return;
			canvas.DrawResolution = PreviewOutput.PixelPerInch((decimal)canvas.PageMaxWidth / 1440);
			canvas.ToPreview(PreviewOutput);
		}
	}
}

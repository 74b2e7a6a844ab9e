// Replacement of the maker's Library.FormFindSingle: the goal of a single-premium find (basis, target
// age, target amount), see OutlayGoal.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Library
{
	public class FormFindSingle : Form
	{
		private InitFile init = new InitFile();
		private OutlayGoal goal;
		private FlowLayoutPanel buttons;

		public FormFindSingle(float font_factor, int age_start, int age_expire)
		{
			this.Font = new Font(this.Font.FontFamily, this.Font.Size * font_factor);
			this.Name = "FormFindSingle";
			this.Text = "Find Single Premium";
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MinimizeBox = false;
			this.MaximizeBox = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.ClientSize = new Size((int)(320 * font_factor), (int)(160 * font_factor));
			goal = new OutlayGoal(font_factor, age_start, age_expire);
			goal.Dock = DockStyle.Top;
			buttons = new FlowLayoutPanel();
			buttons.FlowDirection = FlowDirection.RightToLeft;
			buttons.Dock = DockStyle.Top;
			buttons.AutoSize = true;
			Button cancel = new Button();
			cancel.Name = "PushCancel";
			cancel.Text = "Cancel";
			cancel.DialogResult = DialogResult.Cancel;
			Button ok = new Button();
			ok.Name = "PushOK";
			ok.Text = "OK";
			ok.Click += delegate {
				if (goal.Valid(this)) { this.DialogResult = DialogResult.OK; this.Close(); }
			};
			buttons.Controls.Add(cancel);
			buttons.Controls.Add(ok);
			this.Controls.Add(buttons);
			this.Controls.Add(goal);
			this.AcceptButton = ok;
			this.CancelButton = cancel;
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			this.ClientSize = new Size(Math.Max(ClientSize.Width, goal.PreferredSize.Width), goal.PreferredSize.Height + buttons.PreferredSize.Height);
		}

		public InitFile Init { get { return init; } }
		public int Basis { get { return goal.Basis; } }
		public int TargetAge { get { return goal.TargetAge; } }
		public decimal TargetAmount { get { return goal.TargetAmount; } }
	}
}

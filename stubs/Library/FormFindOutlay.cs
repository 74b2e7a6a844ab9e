// Replacement of the maker's Library.FormFindOutlay: the per-year dialog of FormViewOutlay, where the
// years to be solved hold the "Find" choice, with the goal of the find (see OutlayGoal).
using System;
using System.Windows.Forms;

namespace Library
{
	public class FormFindOutlay : FormViewOutlay
	{
		private OutlayGoal goal;
		private float font_factor;

		public FormFindOutlay(float font_factor, int age_start, int age_expire) : base(font_factor)
		{
			this.font_factor = font_factor;
			this.Name = "FormFindOutlay";
			this.Text = "Find Amounts";
			goal = new OutlayGoal(font_factor, age_start, age_expire);
			goal.Dock = DockStyle.Top;
			this.Controls.Add(goal);
			goal.BringToFront();
			GridOutlay.BringToFront();
		}

		public int Basis { get { return goal.Basis; } }
		public int TargetAge { get { return goal.TargetAge; } }
		public decimal TargetAmount { get { return goal.TargetAmount; } }

		protected override int WidthOther() { return Math.Max(base.WidthOther(), goal.PreferredSize.Width); }

		/// <summary>At least one year holds the "Find" choice (a value below zero), and the goal is
		/// complete.</summary>
		protected override bool Valid()
		{
			if (Count(0, -1m) == 0) {
				MyMessageBox.Show(this, "Choose Find for the years whose amount is to be found.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning, font_factor, null);
				return false;
			}
			return goal.Valid(this);
		}
	}
}

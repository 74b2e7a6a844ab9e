// Part of the replacement of the maker's Library find dialogs (FormFindSingle, FormFindOutlay): the goal of a
// find, that is the basis (0 = Guaranteed, 1 = Illustrated), the age at which the value is aimed at
// (the attained ages age_start + 1 .. age_expire, the age at the end of a contract year) and the amount.
using System;
using System.Windows.Forms;

namespace Library
{
	internal class OutlayGoal : TableLayoutPanel
	{
		public ComboBox DropBasis = new ComboBox();
		public ComboBox DropTargetAge = new ComboBox();
		public TextBox TextTargetAmount = new TextBox();
		private int age_start;
		private float font_factor;

		public OutlayGoal(float font_factor, int age_start, int age_expire)
		{
			this.age_start = age_start;
			this.font_factor = font_factor;
			this.Name = "PanelGoal";
			this.ColumnCount = 2;
			this.AutoSize = true;
			this.Padding = new Padding((int)(6 * font_factor));
			this.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
			this.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
			DropBasis.Name = "DropBasis";
			DropBasis.DropDownStyle = ComboBoxStyle.DropDownList;
			DropBasis.Items.AddRange(new object[] { "Guaranteed", "Illustrated" });
			DropBasis.SelectedIndex = 1;
			DropTargetAge.Name = "DropTargetAge";
			DropTargetAge.DropDownStyle = ComboBoxStyle.DropDownList;
			for (int age = age_start + 1; age <= age_expire; age++) DropTargetAge.Items.Add(age.ToString());
			if (DropTargetAge.Items.Count > 0) DropTargetAge.SelectedIndex = Math.Min(10, DropTargetAge.Items.Count) - 1;
			TextTargetAmount.Name = "TextTargetAmount";
			TextTargetAmount.TextAlign = HorizontalAlignment.Right;
			TextTargetAmount.Leave += delegate {
				if (TextTargetAmount.Text.Trim().Length > 0) TextTargetAmount.Text = TextForm.SetDollar(TargetAmount, 2);
			};
			Row("LabelBasis", "Account value basis:", DropBasis);
			Row("LabelTargetAge", "At age:", DropTargetAge);
			Row("LabelTargetAmount", "Target amount:", TextTargetAmount);
		}

		private void Row(string name, string text, Control field)
		{
			Label label = new Label();
			label.Name = name;
			label.Text = text;
			label.AutoSize = true;
			label.Anchor = AnchorStyles.Left;
			field.Anchor = AnchorStyles.Left | AnchorStyles.Right;
			this.Controls.Add(label);
			this.Controls.Add(field);
		}

		public int Basis { get { return DropBasis.SelectedIndex; } }
		public int TargetAge { get { return DropTargetAge.SelectedIndex < 0 ? age_start : age_start + 1 + DropTargetAge.SelectedIndex; } }
		public decimal TargetAmount { get { return Math.Max(0m, TextForm.GetDecimal(TextTargetAmount.Text)); } }

		/// <summary>The goal is complete: an age and a typed amount; otherwise says what is missing.</summary>
		public bool Valid(Form owner)
		{
			if (DropTargetAge.SelectedIndex < 0 || TextTargetAmount.Text.Trim().Length == 0) {
				MyMessageBox.Show(owner, "Enter the target amount and the age at which it is to be reached.", owner.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning, font_factor, null);
				TextTargetAmount.Focus();
				return false;
			}
			return true;
		}
	}
}

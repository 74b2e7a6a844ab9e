// Replacement of the maker's Library.FormViewOutlay: the per-year dialog of flexible premiums or
// withdrawals. Rows are the ages i_start..i_stop; each Add makes a value column of a type (0 = the
// choices only, 1 = an amount, 2 = a rate) whose cells may also hold one of the prepended choices
// ("text\tvalue", e.g. "Find\t-1"). A cell is edited in place; OK keeps the values.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Library
{
	public class FormViewOutlay : Form
	{
		private class Column
		{
			public string Caption;
			public int Type, Precision;
			public decimal Min, Max;
			public List<string> Texts = new List<string>();
			public List<decimal> Values = new List<decimal>();
			public decimal[] Data;
		}

		/// <summary>The in-cell editor: a box, or a list of the prepended choices that also takes typed
		/// numbers unless the column holds choices only.</summary>
		private class CellEdit : ComboBox
		{
			protected override bool IsInputKey(Keys keyData) { return IsMoveKey(keyData) || base.IsInputKey(keyData); }
		}

		private class CellText : TextBox
		{
			protected override bool IsInputKey(Keys keyData) { return IsMoveKey(keyData) || base.IsInputKey(keyData); }
		}

		/// <summary>Tab, Shift+Tab, Return and Escape go to the in-cell editor, which moves or closes on them.</summary>
		private static bool IsMoveKey(Keys keyData)
		{
			switch (keyData & ~Keys.Shift) {
			case Keys.Tab:
			case Keys.Return:
			case Keys.Escape:
				return true;
			}
			return false;
		}

		private InitFile init = new InitFile();
		private List<Column> columns = new List<Column>();
		private int i_start, i_stop = -1;
		private Control edit;
		private Point edit_at;
		protected CtrlLedger GridOutlay = new CtrlLedger();
		protected Panel PanelButton = new Panel();
		protected Button PushOK = new Button();
		protected Button PushCancel = new Button();

		public FormViewOutlay(float font_factor)
		{
			this.Font = new Font(this.Font.FontFamily, this.Font.Size * font_factor);
			this.Name = "FormViewOutlay";
			this.Text = "Amounts by Year";
			this.FormBorderStyle = FormBorderStyle.Sizable;
			this.MinimizeBox = false;
			this.MaximizeBox = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.ClientSize = new Size((int)(340 * font_factor), (int)(440 * font_factor));
			int h = (int)(23 * font_factor), w = (int)(80 * font_factor), gap = (int)(8 * font_factor);

			PushOK.Name = "PushOK";
			PushOK.Text = "OK";
			PushOK.Size = new Size(w, h);
			PushOK.Click += new EventHandler(PushOK_Click);
			PushCancel.Name = "PushCancel";
			PushCancel.Text = "Cancel";
			PushCancel.Size = new Size(w, h);
			PushCancel.DialogResult = DialogResult.Cancel;
			PanelButton.Dock = DockStyle.Bottom;
			PanelButton.Height = h + 2 * gap;
			PanelButton.Controls.Add(PushOK);
			PanelButton.Controls.Add(PushCancel);
			PanelButton.Layout += delegate {
				PushCancel.Location = new Point(PanelButton.ClientSize.Width - gap - w, gap);
				PushOK.Location = new Point(PushCancel.Left - gap - w, gap);
			};
			GridOutlay.Name = "GridOutlay";
			GridOutlay.Dock = DockStyle.Fill;
			GridOutlay.BackColor = SystemColors.Window;
			GridOutlay.CellClick += new CellClickHappened(GridOutlay_CellClick);
			GridOutlay.Scrolled += new ScrolledHappened(EditClose);
			this.Controls.Add(GridOutlay);
			this.Controls.Add(PanelButton);
			this.AcceptButton = PushOK;
			this.CancelButton = PushCancel;
		}

		public InitFile Init { get { return init; } }

		/// <summary>Sets the ages shown, first and last inclusive.</summary>
		public void Reset(int i_start, int i_stop)
		{
			this.i_start = i_start;
			this.i_stop = i_stop;
			columns.Clear();
		}

		public void Add(string caption, int value_type, int precision, decimal value_min, decimal value_max)
		{
			Add(caption, value_type, precision, value_min, value_max, null);
		}

		public void Add(string caption, int value_type, int precision, decimal value_min, decimal value_max, ArrayList prepend)
		{
			Column c = new Column();
			c.Caption = caption;
			c.Type = value_type;
			c.Precision = precision;
			c.Min = value_min;
			c.Max = value_max;
			c.Data = new decimal[Math.Max(100, i_stop + 1)];
			if (prepend != null) {
				foreach (object item in prepend) {
					string[] part = item.ToString().Split('\t');
					c.Texts.Add(part[0]);
					c.Values.Add(part.Length > 1 ? TextForm.GetDecimal(part[1]) : 0m);
				}
			}
			columns.Add(c);
		}

		public decimal this[int column, int age] {
			get { return columns[column].Data[age]; }
			set { columns[column].Data[age] = value; }
		}

		//// grid

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			Draw();
		}

		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);
			if (columns.Count > 0 && i_stop >= i_start) EditOpen(3, 2);
		}

		private void Draw()
		{
			CtrlLedger g = GridOutlay;
			g.Reset();
			g.Suspend();
			g.CanScrollV = true;
			g.CanScrollH = true;
			g.FontName = Font.Name;
			g.FontSize = (int)Math.Round(Font.Size);
			g.FontBold = true;
			g.CellAlignX = 1;
			g.CellAlignY = 1;
			g[1, 1] = "Year";
			g[2, 1] = "Age";
			for (int k = 0; k < columns.Count; k++) g[3 + k, 1] = columns[k].Caption;
			g.HeadingSize = 1;
			g.FontBold = false;
			for (int age = i_start; age <= i_stop; age++) {
				g.CellAlignX = 1;
				g[1, Row(age)] = (age - i_start + 1).ToString();
				g[2, Row(age)] = age.ToString();
				for (int k = 0; k < columns.Count; k++) DrawValue(k, age);
			}
			for (int y = 1; y <= g.GridHeight; y++) g.YSize(y, g.YAuto(y) + 4);
			int width = SystemInformation.VerticalScrollBarWidth + 2;
			for (int x = 1; x <= g.GridWidth; x++) {
				g.XSize(x, Math.Max(g.XAuto(x) + 8, x > 2 ? (int)(120 * Font.Size / 8.25f) : 0));
				width += g.GetXSize(x);
			}
			g.Resume();
			// The dialog is as wide as the table, or as its other parts need.
			this.ClientSize = new Size(Math.Max(width, WidthOther()), ClientSize.Height);
		}

		private int Row(int age) { return age - i_start + 2; }

		private void DrawValue(int k, int age)
		{
			GridOutlay.CellAlignX = 2;
			GridOutlay[3 + k, Row(age)] = Show(columns[k], columns[k].Data[age]);
		}

		private string Show(Column c, decimal value)
		{
			int i = c.Values.IndexOf(value);
			if (i >= 0) return c.Texts[i];
			switch (c.Type) {
			case 1: return TextForm.SetDollar(value, c.Precision);
			case 2: return TextForm.SetPercent(value, c.Precision);
			default: return TextForm.SetReal(value, c.Precision);
			}
		}

		/// <summary>A choice's text, or a number kept within the column's bounds.</summary>
		private decimal Take(Column c, string text)
		{
			text = text.Trim();
			for (int i = 0; i < c.Texts.Count; i++) {
				if (string.Compare(c.Texts[i], text, true) == 0) return c.Values[i];
			}
			if (c.Type == 0) return c.Values.Count > 0 ? c.Values[0] : 0m;
			return Math.Max(c.Min, Math.Min(c.Max, TextForm.GetDecimal(text)));
		}

		//// editor

		private void GridOutlay_CellClick(int x, int y, Rectangle cell_rectangle, Point mouse_offset, MouseButtons mouse_button)
		{
			if (mouse_button == MouseButtons.Left) EditOpen(x, y);
		}

		private void EditOpen(int x, int y)
		{
			int k = x - 3, age = y - 2 + i_start;
			if (k < 0 || k >= columns.Count || age < i_start || age > i_stop) return;
			EditClose();
			Column c = columns[k];
			Control box;
			if (c.Texts.Count > 0) {
				CellEdit list = new CellEdit();
				list.DropDownStyle = c.Type == 0 ? ComboBoxStyle.DropDownList : ComboBoxStyle.DropDown;
				list.Items.AddRange(c.Texts.ToArray());
				box = list;
			}
			else {
				CellText text = new CellText();
				text.TextAlign = HorizontalAlignment.Right;
				box = text;
			}
			Point at = GridOutlay.BringIntoView(x, y);
			box.Name = "edit";
			box.Font = Font;
			box.Location = at;
			box.Width = GridOutlay.GetXSize(x);
			string shown = GridOutlay[x, y];
			if (box is ComboBox && ((ComboBox)box).DropDownStyle == ComboBoxStyle.DropDownList) ((ComboBox)box).SelectedIndex = Math.Max(0, c.Texts.IndexOf(shown));
			else box.Text = shown;
			box.KeyDown += new KeyEventHandler(Edit_KeyDown);
			box.Leave += new EventHandler(Edit_Leave);
			edit = box;
			edit_at = new Point(x, y);
			GridOutlay.Controls.Add(box);
			box.BringToFront();
			box.Focus();
			if (box is TextBox) ((TextBox)box).SelectAll();
		}

		/// <summary>Keeps the edited value (unless dropped) and removes the editor.</summary>
		private void EditClose(bool keep)
		{
			Control box = edit;
			if (box == null) return;
			edit = null;
			if (keep) {
				int k = edit_at.X - 3, age = edit_at.Y - 2 + i_start;
				columns[k].Data[age] = Take(columns[k], box.Text);
				DrawValue(k, age);
			}
			GridOutlay.Controls.Remove(box);
			box.Dispose();
		}

		private void EditClose() { EditClose(true); }

		private void Edit_Leave(object sender, EventArgs e)
		{
			if (sender == edit) EditClose(true);
		}

		private void Edit_KeyDown(object sender, KeyEventArgs e)
		{
			Point at = edit_at;
			switch (e.KeyCode) {
			case Keys.Escape:
				EditClose(false);
				GridOutlay.Focus();
				break;
			case Keys.Return:
			case Keys.Tab:
			case Keys.Down:
			case Keys.Up:
				if (e.KeyCode == Keys.Down && sender is ComboBox && ((ComboBox)sender).DroppedDown) return;
				if (e.KeyCode == Keys.Up && sender is ComboBox && ((ComboBox)sender).DroppedDown) return;
				int step = (e.KeyCode == Keys.Up || (e.KeyCode == Keys.Tab && e.Shift)) ? -1 : 1;
				EditClose(true);
				int age = at.Y - 2 + i_start + step;
				if (age >= i_start && age <= i_stop) EditOpen(at.X, at.Y + step);
				else if (e.KeyCode == Keys.Return) PushOK.PerformClick();
				else GridOutlay.Focus();
				break;
			default:
				return;
			}
			e.Handled = true;
			e.SuppressKeyPress = true;
		}

		/// <summary>Width that the parts beside the table need.</summary>
		protected virtual int WidthOther() { return PushOK.Width + PushCancel.Width + 3 * PushOK.Height / 2; }

		/// <summary>Checks the values before the dialog closes with OK; false keeps it open.</summary>
		protected virtual bool Valid() { return true; }

		/// <summary>Rows of column k that hold the given value.</summary>
		protected int Count(int k, decimal value)
		{
			int n = 0;
			for (int age = i_start; age <= i_stop; age++) if (columns[k].Data[age] == value) n++;
			return n;
		}

		private void PushOK_Click(object sender, EventArgs e)
		{
			EditClose(true);
			if (!Valid()) return;
			this.DialogResult = DialogResult.OK;
			this.Close();
		}
	}
}

using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Library;
using Xunit;

namespace FormEIA.Tests
{
	/// <summary>The Outlay page: strategy grid and its in-cell editor, premiums, withdrawals, fee,
	/// the per-year dialogs and the validation of PullDataIn.</summary>
	public class OutlayTests
	{
		private const string Flexible = "Contoso Index Bonus 10";

		/// <summary>Posts a window message to a control and lets the form handle it, as the X server's
		/// key presses and mouse moves reach it; without pump, a dialog's own loop handles it.</summary>
		internal static void Post(Control c, int msg, int wparam, int lparam, bool pump = true)
		{
			Type xplat = typeof(Form).Assembly.GetType("System.Windows.Forms.XplatUI");
			Type type = typeof(Form).Assembly.GetType("System.Windows.Forms.Msg");
			xplat.GetMethod("PostMessage", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public, null,
				new Type[] { typeof(IntPtr), type, typeof(IntPtr), typeof(IntPtr) }, null)
				.Invoke(null, new object[] { c.Handle, Enum.ToObject(type, msg), (IntPtr)wparam, (IntPtr)lparam });
			if (pump) Application.DoEvents();
		}

		private static void Key(Control c, Keys key) { Post(c, 0x100, (int)key, 0); }

		/// <summary>Moves the mouse onto cell (x, y) of the grid, and clicks it when asked.</summary>
		private static void Mouse(CtrlLedger grid, int x, int y, bool click)
		{
			Point p = grid.BringIntoView(x, y);
			int at = ((p.Y + 4) << 16) | (p.X + 4);
			Post(grid, 0x200, 0, at);
			if (click) { Post(grid, 0x201, 1, at); Post(grid, 0x202, 0, at); }
		}

		/// <summary>Runs the script on the Outlay page of the flexible-premium product in Full mode, and
		/// closes the form answering No to saving the case, also when the script fails.</summary>
		private static FormDriver Run(Action<FormDriver> script, Action<FormDriver> before = null)
		{
			return FormDriver.Run(ProdFormMode.Full, d => {
				try {
					// A window manager keeps a window at least at its minimum size; Xvfb has none.
					d.Form.Width = Math.Max(d.Form.Width, d.Form.MinimumSize.Width);
					d.Get<TextBox>("TextClientNameFirst").Text = "Ann";
					ProductTests.Agency(d, "North Agency");
					IncomeTests.Product(d, Flexible);
					d.Get<TabControl>("TabMain").SelectedTab = d.Get<TabPage>("PageOutlay");
					d.Pump();
					script(d);
				}
				finally {
					d.Answers.Enqueue(f => { f.DialogResult = DialogResult.No; f.Close(); });
					d.Form.Close();
				}
			}, before);
		}

		/// <summary>Types the percents into the strategy grid from row k = 0 on, moving with Tab and
		/// ending with Return.</summary>
		private static void Percents(FormDriver d, params string[] percents)
		{
			CtrlLedger grid = d.Get<CtrlLedger>("GridStrategy");
			Mouse(grid, 3, 4, true);
			for (int k = 0; k < percents.Length; k++) {
				Control box = grid.Controls["input"];
				box.Text = percents[k];
				Key(box, k < percents.Length - 1 ? Keys.Tab : Keys.Return);
			}
		}

		private static CtrlLedger Grid(Form f) { return (CtrlLedger)f.Controls.Find("GridOutlay", true)[0]; }

		internal static void Pick(ComboBox drop, string text)
		{
			for (int i = 0; i < drop.Items.Count; i++) if (drop.Items[i].ToString() == text) drop.SelectedIndex = i;
			Assert.Equal(text, drop.Text);
		}

		[Fact]
		public void ModeAndPerYearAmountsReachDataIn()
		{
			string[] first_rows = new string[3];
			Packet data_in = null;
			FormDriver run = Run(d => {
				Percents(d, "50", "50");
				Assert.Equal("100%", d.Get<CtrlLedger>("GridStrategy")[3, 3]);
				Pick(d.Get<ComboBox>("DropPremMode"), "Monthly");
				// Premiums: the first two years typed in the per-year dialog, moving with Tab.
				d.Answers.Enqueue(f => {
					CtrlLedger grid = Grid(f);
					first_rows[0] = grid[1, 2] + " " + grid[2, 2] + " " + grid[3, 2];
					Control box = grid.Controls["edit"];
					box.Text = "1,000";
					Key(box, Keys.Tab);
					grid.Controls["edit"].Text = "2000";
					((Button)f.AcceptButton).PerformClick();
				});
				d.Get<Button>("PushViewPremFlexible").PerformClick();
				Assert.Equal("(See View)", d.Get<TextBox>("TextPremFlexible").Text);
				// Withdrawals of the free amount from the second year: the first year picks the
				// "$0.00" choice that the dialog shows before the free-amount choice.
				Pick(d.Get<ComboBox>("DropWithType"), "Free");
				Pick(d.Get<ComboBox>("DropWithMode"), "Quarterly");
				d.Answers.Enqueue(f => {
					CtrlLedger grid = Grid(f);
					first_rows[1] = grid[3, 2];
					ComboBox box = (ComboBox)grid.Controls["edit"];
					first_rows[2] = string.Join("|", new string[] { box.Items[0].ToString(), box.Items[1].ToString() });
					box.SelectedIndex = 0;
					((Button)f.AcceptButton).PerformClick();
				});
				d.Get<Button>("PushViewWith").PerformClick();
				Assert.True((bool)d.Call("DoValue"));
				data_in = d.Get<Packet>("DataIn");
			});
			Assert.Equal("1 60 $0.00", first_rows[0]);
			Assert.Equal("Free", first_rows[1]);
			Assert.Equal("$0.00|Free", first_rows[2]);
			Assert.Equal(3, data_in.GetInt32("ModePrem"));
			Assert.Equal(1000m, data_in.GetDecimal("MP", 60));
			Assert.Equal(2000m, data_in.GetDecimal("MP", 61));
			Assert.Equal(0m, data_in.GetDecimal("MP", 62));
			Assert.Equal(50m, data_in.GetDecimal("PercDeclared"));
			Assert.Equal("Free", data_in.GetString("WithType"));
			Assert.Equal(2, data_in.GetInt32("ModeWith"));
			Assert.Equal(0m, data_in.GetDecimal("MW", 60));
			Assert.Equal(-1m, data_in.GetDecimal("MW", 61));
		}

		/// <summary>DoValue stops at the first failed rule with its message, shown whole, on the Outlay
		/// page with the focus on the control to mend.</summary>
		private static void Fails(FormDriver d, string message, string control)
		{
			int shown = d.Shown.Count;
			bool whole = false;
			d.Answers.Enqueue(f => {
				Label label = UserFolder.All(f).OfType<Label>().First();
				whole = UserFolder.Whole(label) && label.Bottom <= UserFolder.All(f).OfType<Button>().Min(b => b.Top);
				f.Close();
			});
			Assert.False((bool)d.Call("DoValue"));
			Assert.True(whole, "the message is cut");
			Assert.StartsWith("Error\n", d.Shown[shown]);
			Assert.Contains("\n" + message + "\n", d.Shown[shown] + "\n");
			Assert.Same(d.Get<TabPage>("PageOutlay"), d.Get<TabControl>("TabMain").SelectedTab);
			// The form's active control is the one that has the focus when the form is active again.
			Control active = d.Form.ActiveControl;
			while (active is ContainerControl && ((ContainerControl)active).ActiveControl != null) active = ((ContainerControl)active).ActiveControl;
			Assert.Same(d.Get<Control>(control), active);
		}

		[Fact]
		public void Validation_EachRuleNamesItsControl()
		{
			Run(d => {
				// Home office (Ctrl+F1 and its password) offers the inherited stretch RMD, which needs the
				// client's date of birth.
				HomeOffice(d, UserFolder.Type("TextPassword", "own", "OK"), UserFolder.Press("OK"));
				d.Get<RadioButton>("RadioType1").Checked = true;
				CheckBox stretch = d.Get<CheckBox>("CheckStretchRMD");
				stretch.Checked = true;
				Assert.False(d.Get<Panel>("PanelWithdrawal").Enabled);
				Fails(d, "The client's date of birth is required for Inherited", "CheckStretchRMD");
				stretch.Checked = false;
				HomeOffice(d, UserFolder.Press("OK"));
				d.Get<RadioButton>("RadioType0").Checked = true;
				Percents(d, "50", "40");
				Fails(d, "Percent(s) must total 100%", "GridStrategy");
				Percents(d, "50", "50");
				TextBox single = d.Get<TextBox>("TextPremSingle");
				single.Text = "$1,000.00";
				Fails(d, "Enter a single premium from $5,000.00 to $1,000,000.00", "TextPremSingle");
				single.Text = "$20,000.00";
				// A withdrawal amount typed into the box fills every year, the first one included.
				TextBox amount = d.Get<TextBox>("TextWithAmount");
				amount.Focus();
				amount.Text = "1,000";
				single.Focus();
				Fails(d, "The withdrawal must begin after year 1", "PushViewWith");
				amount.Focus();
				amount.Text = "0";
				single.Focus();
				d.Get<CheckBox>("CheckHasFeeRate").Checked = true;
				d.Get<TextBox>("TextFeeRate").Text = "2.00";
				Fails(d, "Enter an advisory fee withdrawal rate up to 1.50%", "TextFeeRate");
				d.Get<TextBox>("TextFeeRate").Text = "1.25";
				Assert.True((bool)d.Call("DoValue"));
				Assert.Equal(1.25m, d.Get<Packet>("DataIn").GetDecimal("FeeRate"));
			}, HomeOfficeTests.Password("own"));
		}

		/// <summary>Ctrl+F1, answering its dialogs, then back to the Outlay page.</summary>
		private static void HomeOffice(FormDriver d, params Action<Form>[] answers)
		{
			foreach (Action<Form> answer in answers) d.Answers.Enqueue(answer);
			HomeOfficeTests.Key(d, Keys.F1);
			d.Get<TabControl>("TabMain").SelectedTab = d.Get<TabPage>("PageOutlay");
		}

		[Fact]
		public void StrategyGrid_HoverClickAndEditorKeys()
		{
			Run(d => {
				CtrlLedger grid = d.Get<CtrlLedger>("GridStrategy");
				// Hovering a percent cell marks its row and shows the hand; a name cell does not.
				Mouse(grid, 3, 5, false);
				Assert.Equal(1, d.Get<int>("mouse_over"));
				Assert.Same(Cursors.Hand, d.Form.Cursor);
				Mouse(grid, 2, 5, false);
				Assert.Equal(-1, d.Get<int>("mouse_over"));
				// A click opens the editor on the cell; Tab keeps the entry (at most 100) and moves down.
				Mouse(grid, 3, 5, true);
				Control box = grid.Controls["input"];
				Assert.Equal("0%", box.Text);
				box.Text = "150";
				Key(box, Keys.Tab);
				Assert.Equal("100%", grid[3, 5]);
				Assert.Equal(2, grid.Controls["input"].Tag);
				// Escape drops the entry; Return keeps it; both leave the grid without an editor.
				grid.Controls["input"].Text = "30";
				Key(grid.Controls["input"], Keys.Escape);
				Assert.Null(grid.Controls["input"]);
				Assert.Equal("0%", grid[3, 6]);
				Mouse(grid, 3, 4, true);
				grid.Controls["input"].Text = "0";
				Key(grid.Controls["input"], Keys.Return);
				Assert.Null(grid.Controls["input"]);
				Assert.Equal("100%", grid[3, 3]);
				// Shift+Tab from the first row leaves for the contract type; Tab from the last row for
				// the single premium.
				d.Call("GridInputOpen", 0);
				d.Call("GridInput_KeyDown", grid.Controls["input"], new KeyEventArgs(Keys.Tab | Keys.Shift));
				d.Pump();
				Assert.True(d.Get<RadioButton>("RadioType0").Focused);
				int last = d.Get<System.Collections.ArrayList>("ListIndexed").Count;
				d.Call("GridInputOpen", last);
				Key(grid.Controls["input"], Keys.Tab);
				Assert.True(d.Get<TextBox>("TextPremSingle").Focused);
				Assert.Null(grid.Controls["input"]);
			});
		}
	}
}

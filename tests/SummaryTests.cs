using System;
using System.Linq;
using System.Windows.Forms;
using Library;
using Xunit;

namespace FormEIA.Tests
{
	/// <summary>The Summary page, Find, and the engine's crediting, withdrawal and
	/// surrender rules as the form shows them.</summary>
	public class SummaryTests : UserFolder
	{
		private static void Premium(FormDriver d, decimal amount)
		{
			d.Get<TextBox>("TextPremSingle").Text = amount.ToString();
			d.Call("TextPremSingle_Leave", d.Form, EventArgs.Empty);
		}

		/// <summary>Types a percent into row k of the strategy grid (0 = declared rate).</summary>
		private static void Percent(FormDriver d, int k, decimal percent)
		{
			d.Call("GridInputOpen", k);
			Control box = d.Get<CtrlLedger>("GridStrategy").Controls["input"];
			box.Text = percent.ToString();
			d.Call("GridInput_Leave", box, EventArgs.Empty);
		}

		/// <summary>A product, a single premium and the percents of the rows of the strategy grid.</summary>
		private static void Case(FormDriver d, string product, decimal premium, params decimal[] percents)
		{
			IncomeTests.Product(d, product);
			Premium(d, premium);
			for (int k = 0; k < percents.Length; k++) Percent(d, k, percents[k]);
		}

		private static Packet Values(FormDriver d)
		{
			Assert.True((bool)d.Call("DoValue"));
			Packet copy = new Packet();
			copy.Import(d.Get<Packet>("DataOut"));
			return copy;
		}

		[Fact]
		public void Summary_SinglePremiumTwoStrategies()
		{
			Packet o = null;
			string[] row = null;
			FormDriver.Run(ProdFormMode.Full, d => {
				// Index 7: declared 0%, S&P 500 cap 60%, Balanced participation 40%.
				Case(d, "Contoso Index 7", 100000m, 0m, 60m, 0m, 40m, 0m);
				d.Get<TabControl>("TabMain").SelectedTab = d.Get<TabPage>("PageSummary");
				o = d.Get<Packet>("DataOut");
				CtrlLedger g = d.Get<CtrlLedger>("GridSummary");
				int y = Enumerable.Range(1, g.GridHeight).First(j => g[1, j] == "3" && g[2, j] == "62");
				row = Enumerable.Range(1, g.GridWidth).Select(x => g[x, y]).ToArray();
				ProductTests.NoSave(d);
			});
			Assert.Equal(4, o.GetInt32("StrategyTotal"));
			Assert.Equal(60000m, o.GetDecimal("AI0P", 60));
			Assert.Equal(40000m, o.GetDecimal("AI2P", 60));
			// Index changes 12.8, -4.4, 18.2: the 6.25% cap, the 0% floor, the cap again.
			Assert.Equal(new[] { 6.25m, 0m, 6.25m }, new[] { 60, 61, 62 }.Select(i => o.GetDecimal("II0R", i)));
			Assert.Equal(67734.38m, o.GetDecimal("II0AV", 62));
			// 120% of 4.1, 2.2 and 6.3.
			Assert.Equal(new[] { 4.92m, 2.64m, 7.56m }, new[] { 60, 61, 62 }.Select(i => o.GetDecimal("II2R", i)));
			decimal av = o.GetDecimal("ITRV", 62);
			Assert.Equal(o.GetDecimal("II0AV", 62) + o.GetDecimal("II2AV", 62), av);
			// Year 3 carries a 7% surrender charge.
			Assert.Equal(Math.Round(av * 0.93m, 2), o.GetDecimal("ITSV", 62));
			foreach (string cell in new[] { "6.25%", "18.20%", TextForm.SetReal(67734.38m, 0), "7.56%",
				TextForm.SetReal(o.GetDecimal("II2AV", 62), 0), TextForm.SetReal(av, 0), TextForm.SetReal(o.GetDecimal("ITSV", 62), 0) }) {
				Assert.Contains(cell, row);
			}
		}

		[Fact]
		public void Find_SinglePremiumReachesTheTarget()
		{
			decimal premium = 0;
			Packet o = null;
			FormDriver.Run(ProdFormMode.Full, d => {
				IncomeTests.Product(d, "Contoso Index 7");
				d.Answers.Enqueue(f => {
					All(f).OfType<ComboBox>().First(c => c.Name == "DropTargetAge").SelectedItem = "70";
					All(f).First(c => c.Name == "TextTargetAmount").Text = "200000";
					Press("OK")(f);
				});
				d.Call("PushFindPremSingle_Click", d.Form, EventArgs.Empty);
				premium = TextForm.GetDecimal(d.Get<TextBox>("TextPremSingle").Text);
				o = Values(d);
				ProductTests.NoSave(d);
			});
			// 100% declared at 2.50% for ten years: 200,000 / 1.025^10.
			Assert.InRange(premium, 156239m, 156240m);
			Assert.InRange(o.GetDecimal("ITRV", 69), 200000m, 200000.02m);
		}

		/// <summary>The years marked Find, past the illustration's last year too, get the largest level
		/// withdrawal that keeps the target; a Find without marked years is refused with a warning
		/// that takes typed keys.</summary>
		[Fact]
		public void Find_WithdrawalsInEveryMarkedYear()
		{
			decimal[] mw = null;
			FormDriver run = FormDriver.Run(ProdFormMode.Full, d => {
				// The dialog's OK runs after this answer, so that the driver can answer its warning.
				d.Answers.Enqueue(f => f.BeginInvoke((Action)(() => Press("OK")(f))));
				d.Answers.Enqueue(f => { });
				d.Answers.Enqueue(warning => OutlayTests.Post(warning.ActiveControl, 0x102, 'x', 0, false));
				d.Answers.Enqueue(f => { });
				d.Answers.Enqueue(Press("OK"));
				d.Answers.Enqueue(f => {
					FormFindOutlay find = (FormFindOutlay)f;
					for (int age = 70; age < 100; age++) find[0, age] = -1m;
					All(f).OfType<ComboBox>().First(c => c.Name == "DropTargetAge").SelectedItem = "100";
					All(f).First(c => c.Name == "TextTargetAmount").Text = "10000";
					Press("OK")(f);
				});
				d.Call("PushFindWith_Click", d.Form, EventArgs.Empty);
				mw = (decimal[])d.Get<decimal[]>("MW").Clone();
				ProductTests.NoSave(d);
			});
			Assert.Contains(run.Shown, s => s.Contains("Choose Find for the years whose amount is to be found."));
			Assert.Equal(0m, mw[69]);
			Assert.True(mw[70] > 0m);
			Assert.All(Enumerable.Range(70, 30), age => Assert.Equal(mw[70], mw[age]));
		}

		/// <summary>The declared rate credits every year; indexed strategies credit the capped or
		/// participating index change, never below the floor, at the end of their term.</summary>
		[Fact]
		public void Crediting_DeclaredAndIndexed()
		{
			Packet one = null, two = null;
			FormDriver.Run(ProdFormMode.Full, d => {
				// Index 7: declared 50%, S&P 500 participation (45%, uncapped) 50%.
				Case(d, "Contoso Index 7", 100000m, 50m, 0m, 50m);
				one = Values(d);
				// Bonus 10 (5% premium bonus, an agency screen): declared 50%, two-year participation (55%) 50%.
				ProductTests.Agency(d, "North Agency");
				Case(d, "Contoso Index Bonus 10", 100000m, 50m, 0m, 50m);
				two = Values(d);
				ProductTests.NoSave(d);
			});
			Assert.All(Enumerable.Range(60, 40), i => Assert.Equal(2.50m, one.GetDecimal("IDR", i)));
			Assert.Equal(52531.25m, one.GetDecimal("IDAV", 61));
			Assert.Equal(5.76m, one.GetDecimal("II1R", 60));
			Assert.Equal(-4.4m, one.GetDecimal("II1H", 61));
			Assert.Equal(0m, one.GetDecimal("II1R", 61));
			Assert.Equal(one.GetDecimal("II1AV", 60), one.GetDecimal("II1AV", 61));
			// Guaranteed: 1% declared, indexed at the 0% floor.
			Assert.Equal(100500m, one.GetDecimal("GTRV", 60));

			Assert.Equal(50000m, two.GetDecimal("ADP", 60));
			Assert.Equal(52500m * 1.0275m, two.GetDecimal("IDAV", 60));
			// Nothing is credited within the two-year term; then 55% of the two-year change,
			// 1.128 * 0.956 - 1 = 7.8368%.
			Assert.Equal(0m, two.GetDecimal("II1R", 60));
			Assert.Equal(52500m, two.GetDecimal("II1AV", 60));
			Assert.Equal(4.3102m, two.GetDecimal("II1R", 61));
			Assert.Equal(54762.86m, two.GetDecimal("II1AV", 61));
		}

		/// <summary>A withdrawal lowers the value, what exceeds the free 10% pays the year's surrender
		/// charge, and the surrender value meets the account value once the schedule ends.</summary>
		[Fact]
		public void Withdrawals_AndSurrenderCharges()
		{
			Packet none = null, with = null;
			FormDriver.Run(ProdFormMode.Full, d => {
				Case(d, "Contoso Index 7", 100000m, 100m);
				none = Values(d);
				ComboBox type = d.Get<ComboBox>("DropWithType");
				for (int i = 0; i < type.Items.Count; i++) {
					if ((string)((ProfileItem)type.Items[i]).ItemData == "Amount") type.SelectedIndex = i;
				}
				d.Get<TextBox>("TextWithAmount").Text = "15000";
				d.Call("TextWithAmount_Leave", d.Form, EventArgs.Empty);
				with = Values(d);
				ProductTests.NoSave(d);
			});
			// Seven years of charges, 9% down to 3%; none from year 8 (age 67).
			Assert.Equal(Math.Round(none.GetDecimal("ITRV", 60) * 0.91m, 2), none.GetDecimal("ITSV", 60));
			Assert.Equal(Math.Round(none.GetDecimal("ITRV", 66) * 0.97m, 2), none.GetDecimal("ITSV", 66));
			Assert.Equal(none.GetDecimal("ITRV", 67), none.GetDecimal("ITSV", 67));
			// 102,500 less 15,000 and 9% of the 5,000 above the free 10,000.
			Assert.Equal(15000m, with.GetDecimal("IW", 60));
			Assert.Equal(87050m, with.GetDecimal("ITRV", 60));
			Assert.All(Enumerable.Range(60, 10), i => Assert.True(with.GetDecimal("ITRV", i) < none.GetDecimal("ITRV", i) - 15000m));
		}
	}
}

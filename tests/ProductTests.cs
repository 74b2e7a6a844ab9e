using System;
using System.Linq;
using System.Windows.Forms;
using Library;
using Xunit;

namespace FormEIA.Tests
{
	/// <summary>The Product page: the products that pass the screens and the comparison grid,
	/// and the profile's group, state and strategy rules.</summary>
	public class ProductTests : UserFolder
	{
		/// <summary>Answers No to the "Save changes?" question the form asks when it closes a changed case.</summary>
		internal static void NoSave(FormDriver d)
		{
			d.Answers.Enqueue(Press("No"));
		}

		internal static string[] Listed(FormDriver d)
		{
			return d.Get<ComboBox>("DropProduct").Items.Cast<object>().Select(o => o.ToString()).ToArray();
		}

		internal static void ClientAge(FormDriver d, int age)
		{
			d.Get<TextBox>("TextClientAge").Text = age.ToString();
			d.Call("TextClientAge_Leave", d.Form, EventArgs.Empty);
		}

		/// <summary>Types the agency, as the user does on the Agent page.</summary>
		internal static void Agency(FormDriver d, string agency)
		{
			d.Get<TextBox>("TextAgentAgency").Text = agency;
			d.Call("TextAgentAgency_Leave", d.Form, EventArgs.Empty);
		}

		internal static void ClientState(FormDriver d, string code)
		{
			ComboBox drop = d.Get<ComboBox>("DropClientState");
			for (int i = 0; i < drop.Items.Count; i++) {
				if (((StateItem)drop.Items[i]).StateCode == code) drop.SelectedIndex = i;
			}
		}

		/// <summary>The cell of the comparison grid (products in columns) in the product's column and
		/// the row whose heading holds row_text.</summary>
		private static string Cell(CtrlLedger g, string product, string row_text)
		{
			int x = Enumerable.Range(1, g.GridWidth).First(i => (g[i, 1] ?? "").Contains(product));
			int y = Enumerable.Range(1, g.GridHeight).First(j => (g[1, j] ?? "").Contains(row_text));
			return g[x, y];
		}

		[Fact]
		public void ProductPage_ScreensAndGrid()
		{
			string[] at60 = null, in_ny = null, at82 = null, at90 = null;
			string cap7 = null, cap10 = null, surr7 = null, rate10 = null;
			FormDriver run = FormDriver.Run(ProdFormMode.Full, d => {
				d.Get<TabControl>("TabMain").SelectedTab = d.Get<TabPage>("PageProduct");
				at60 = Listed(d);
				CtrlLedger g = d.Get<CtrlLedger>("GridProduct");
				cap7 = Cell(g, "Index 7", "Annual Cap");
				cap10 = Cell(g, "Bonus 10", "Annual Cap");
				surr7 = Cell(g, "Index 7", "Surrender");
				rate10 = Cell(g, "Bonus 10", "Current Declared");
				ClientState(d, "NY");
				in_ny = Listed(d);
				ClientState(d, "MA");
				ClientAge(d, 82);
				at82 = Listed(d);
				ClientAge(d, 90);
				at90 = Listed(d);
				Assert.False((bool)d.Call("DoProdList"));
				NoSave(d);
			});
			Assert.Equal(new[] { "Contoso Index 7", "Contoso Index Bonus 10" }, at60);
			Assert.Equal("6.25%", cap7);
			Assert.Equal("7.00%", cap10);
			Assert.Equal("7 Years", surr7);
			Assert.Equal("2.75%", rate10);
			// Index 7 is not offered in New York; Bonus 10 issues to 80, Index 7 to 85.
			Assert.Equal(new[] { "Contoso Index Bonus 10" }, in_ny);
			Assert.Equal(new[] { "Contoso Index 7" }, at82);
			Assert.Empty(at90);
			Assert.Contains(run.Shown, s => s.Contains("There are no products available for this client."));
		}

		/// <summary>An agency that a profile screens out loses the product; a product with an agency
		/// screen is illustrated only with an agency name.</summary>
		[Fact]
		public void AgencyScreen()
		{
			string[] screened = null;
			FormDriver run = FormDriver.Run(ProdFormMode.Full, d => {
				d.Get<TextBox>("TextAgentNameFirst").Text = "Ann";
				d.Get<TextBox>("TextClientNameFirst").Text = "Carl";
				Agency(d, "Fabrikam Brokerage");
				screened = Listed(d);
				Agency(d, string.Empty);
				IncomeTests.Product(d, "Contoso Index Bonus 10");
				Assert.False((bool)d.Call("DoValue"));
				Assert.Same(d.Get<TabPage>("PageAgent"), d.Get<TabControl>("TabMain").SelectedTab);
				NoSave(d);
			});
			Assert.Equal(new[] { "Contoso Index 7" }, screened);
			Assert.Contains("The selected product requires an agency name.", run.Shown[0]);
		}

		/// <summary>Agent groups limit the products; the state decides the declared rate and which
		/// strategies may be shown or only named as filtered.</summary>
		[Fact]
		public void GroupsAndStateRules()
		{
			string[] bank = null, imo = null;
			string[] ny = null, ca = null, fl = null;
			string note_fl = null;
			FormDriver.Run(ProdFormMode.Full, d => {
				ComboBox groups = d.Get<ComboBox>("DropAgentGroup");
				Assert.Equal("All Agents", groups.Text);
				Assert.Equal(2, Listed(d).Length);
				groups.SelectedIndex = groups.FindStringExact("Bank Channel");
				bank = Listed(d);
				groups.SelectedIndex = groups.FindStringExact("Independent Marketing");
				imo = Listed(d);
				Func<string[]> strategies = () => {
					d.Get<TabControl>("TabMain").SelectedTab = d.Get<TabPage>("PageOutlay");
					CtrlLedger g = d.Get<CtrlLedger>("GridStrategy");
					return Enumerable.Range(g.HeadingSize + 1, g.GridHeight - g.HeadingSize).Select(y => g[2, y]).ToArray();
				};
				ClientState(d, "NY");
				ny = strategies();
				ClientState(d, "CA");
				ca = strategies();
				ClientState(d, "FL");
				fl = strategies();
				note_fl = d.Get<Label>("LabelFiltered").Text;
				NoSave(d);
			});
			Assert.Equal(new[] { "Contoso Index 7" }, bank);
			Assert.Equal(new[] { "Contoso Index Bonus 10" }, imo);
			// Bonus 10: no declared rate in New York, no spread strategy in California, and the
			// balanced strategy sell-only in Florida.
			Assert.DoesNotContain("Declared Rate Strategy", ny);
			Assert.Contains("Declared Rate Strategy", ca);
			Assert.DoesNotContain(ca, s => s != null && s.Contains("Spread"));
			Assert.Contains(ny, s => s != null && s.Contains("Spread"));
			Assert.DoesNotContain(fl, s => s != null && s.Contains("Balanced"));
			Assert.Contains(ca, s => s != null && s.Contains("Balanced"));
			Assert.Equal("The Contoso Balanced 5% strategy may not be illustrated in the selected state.", note_fl);
		}
	}
}

using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Library;
using Xunit;

namespace FormEIA.Tests
{
	/// <summary>The start: settings, states and profiles load and a new case shows.</summary>
	public class StartTests : UserFolder
	{
		internal static List<string> Items(ComboBox drop)
		{
			List<string> list = new List<string>();
			foreach (object item in drop.Items) list.Add(item.ToString());
			return list;
		}

		[Fact]
		public void FullMode_NewCaseWithDefaults()
		{
			FormDriver run = FormDriver.Run(ProdFormMode.Full, d => {
				Assert.Equal(new[] { "Contoso Index 7", "Contoso Index Bonus 10" }, Items(d.Get<ComboBox>("DropProduct")));
				Assert.Equal("60", d.Get<TextBox>("TextClientAge").Text);
				Assert.False(d.Get<CheckBox>("CheckClientDOB").Checked);
				Assert.Equal("$100,000.00", d.Get<TextBox>("TextPremSingle").Text);
				// States from StateList.Init; the default state from Initialize.Init.
				ComboBox state = d.Get<ComboBox>("DropClientState");
				Assert.Equal(51, state.Items.Count);
				Assert.Equal("District of Columbia", state.Items[8].ToString());
				Assert.Equal("Massachusetts", state.Text);
				Assert.Equal("Massachusetts", d.Get<ComboBox>("DropAgentState").Text);
				Assert.Equal("Massachusetts", d.Get<ComboBox>("DropPropState").Text);
				// CanFireLight=1 shows the FireLight box; without it the Client page is the person page.
				Assert.True(d.Get<CheckBox>("CheckFireLight").Visible);
				TabControl tabs = d.Get<TabControl>("TabMain");
				Assert.True(tabs.TabPages.Contains(d.Get<TabPage>("PageClient")));
				Assert.False(tabs.TabPages.Contains(d.Get<TabPage>("PageOwner")));
				Assert.Equal("DayCount=1", d.Form.Info.GetString("UpdateDelay"));
				Assert.False(d.Form.Info.TestValue("ProductIndex"));
			});
			Assert.Equal(DialogResult.Cancel, run.Result);
			// An unchanged new case closes without asking to save it.
			Assert.Empty(run.Shown);
		}
	}
}

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Library;
using Xunit;

namespace FormEIA.Tests
{
	/// <summary>Rolling returns, the product web page, FireLight, Demo and Compact.</summary>
	public class ModeTests : UserFolder
	{
		/// <summary>Puts percent into the indexed strategy tagged tag, as the grid editor does.</summary>
		private static void Percent(FormDriver d, string tag, decimal percent)
		{
			foreach (Packet p in d.Get<System.Collections.ArrayList>("ListIndexed")) {
				if (p.GetString("StrategyTag") == tag) p["Percent"] = percent;
			}
		}

		private static void Click(FormDriver d, string handler)
		{
			d.Call(handler, d.Form, EventArgs.Empty);
		}

		/// <summary>The texts drawn on a canvas, in the order they were drawn; overlaps gets each pair of
		/// texts on a page whose boxes, measured as the canvas draws them in the preview, cross.</summary>
		private static List<string> Texts(Canvas canvas, List<string> overlaps)
		{
			BindingFlags any = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
			List<string> texts = new List<string>();
			float ppi = canvas.DrawResolution;
			using (Bitmap image = new Bitmap(1, 1))
			using (Graphics g = Graphics.FromImage(image)) {
				foreach (object page in (System.Collections.ArrayList)typeof(Canvas).GetField("pages", any).GetValue(canvas)) {
					List<KeyValuePair<string, RectangleF>> boxes = new List<KeyValuePair<string, RectangleF>>();
					foreach (object op in (System.Collections.ArrayList)page.GetType().GetField("ops", any).GetValue(page)) {
						Func<string, object> field = name => op.GetType().GetField(name, any).GetValue(op);
						string text = (string)field("text");
						texts.Add(text);
						int kind = (int)field("kind");
						if (kind > 1 || text.Length == 0) continue;
						// A block fills its own box; text is measured at the preview's resolution and drawn
						// from its left, centre or right edge.
						RectangleF box = new RectangleF((int)field("x"), (int)field("y"), (int)field("w"), (int)field("h"));
						if (kind == 0) {
							using (Font font = new Font((string)field("font"), (float)field("size") * ppi / 72f,
								(bool)field("bold") ? FontStyle.Bold : FontStyle.Regular, GraphicsUnit.Pixel)) {
								SizeF size = g.MeasureString(text, font);
								box.Width = size.Width * 1440f / ppi;
								box.Height = size.Height * 1440f / ppi;
							}
							if ((int)field("align") == (int)StringAlignment.Center) box.X -= box.Width / 2;
							else if ((int)field("align") == (int)StringAlignment.Far) box.X -= box.Width;
						}
						foreach (KeyValuePair<string, RectangleF> other in boxes) {
							if (other.Value.IntersectsWith(box)) overlaps.Add(other.Key + " / " + text);
						}
						boxes.Add(new KeyValuePair<string, RectangleF>(text, box));
					}
				}
			}
			return texts;
		}

		[Fact]
		public void RollingReturns_ReportPagesForTheAllocation()
		{
			string title = null;
			List<string> texts = null, overlaps = new List<string>();
			IncomeTests.Full(d => {
				IncomeTests.Product(d, "Contoso Index 7");
				Assert.True(d.Get<Button>("PushRollRet").Enabled);
				// 20% stays declared, which the report leaves out.
				Percent(d, "SPCAP1", 40m);
				Percent(d, "CBPAR1", 20m);
				Percent(d, "SPTRG1", 20m);
				d.Answers.Enqueue(f => {
					title = f.Text;
					texts = Texts(((FormOutput)f).TheCanvas, overlaps);
					f.Close();
				});
				Click(d, "PushRollRet_Click");
			});
			Assert.Equal("Indexed Strategy Rolling Returns", title);
			// Each strategy's own terms: the cap, the participation and the trigger rate, clear of the
			// descriptions and the allocations.
			Assert.Contains("Cap 6.25%", texts);
			Assert.Contains("Participation 120.00%", texts);
			Assert.Contains("Trigger 5.00%", texts);
			Assert.Empty(overlaps);
			// The allocation row: the total of the strategies listed.
			Assert.Equal("80.00%", texts[texts.IndexOf("Allocation", texts.IndexOf("Allocation") + 1) + 1]);
			// 1994 to 2004 under the 6.25% cap: seven capped years and three at the 0% floor,
			// 1.0625^(7/10) - 1 = 4.34% a year.
			Assert.Equal("4.34%", texts[texts.IndexOf("1994 - 2004") + 1]);
		}

		[Fact]
		public void ProductPage_AsksThenSubstitutesTheUrl()
		{
			string url = null;
			FormDriver run = IncomeTests.Full(d => {
				IncomeTests.Product(d, "Contoso Index 7");
				d.Get<TextBox>("TextClientNameFirst").Text = "Ann";
				d.Get<TextBox>("TextClientNameLast").Text = "Lee & Co";
				Assert.True((bool)d.Call("DoValue"));
				// No: the system is not asked to open the page (Process.Start needs a handler).
				d.Answers.Enqueue(f => { f.DialogResult = DialogResult.No; f.Close(); });
				Click(d, "PushUrl_Click");
				url = (string)d.Call("UrlSubstitute", d.Get<string>("ProdUrl"));
			});
			Assert.Contains(run.Shown, s => s.Contains("Requires an internet connection."));
			Assert.Equal("https://www.example.com/quote?product=Contoso%20Index%207&client=Ann%20Lee%20%26%20Co&age=60&state=MA&premium=100000.00", url);
		}

		[Fact]
		public void FireLight_TaxListAndPostedApplication()
		{
			string page = Path.Combine(Path.GetTempPath(), "Bridge.html");
			File.Delete(page);
			IncomeTests.Full(d => {
				d.Get<CheckBox>("CheckFireLight").Checked = true;
				TabControl tabs = d.Get<TabControl>("TabMain");
				Assert.True(tabs.TabPages.Contains(d.Get<TabPage>("PageOwner")));
				Assert.False(tabs.TabPages.Contains(d.Get<TabPage>("PageClient")));
				IncomeTests.Product(d, "Contoso Index 7");
				ComboBox tax = d.Get<ComboBox>("DropTax");
				List<string> names = new List<string>();
				foreach (object item in tax.Items) names.Add(item.ToString());
				Assert.Equal(new[] { "Non-Qualified", "Traditional IRA", "Roth IRA", "SEP IRA", "403(b) TSA Transfer", "Inherited IRA" }, names);
				tax.SelectedIndex = 2;
				d.Get<TextBox>("TextAgentNameFirst").Text = "Sam";
				d.Get<TextBox>("TextAgentNameLast").Text = "Agent";
				d.Get<TextBox>("TextAgentNumber").Text = "A-17";
				d.Get<TextBox>("TextInsuredNameFirst").Text = "Ann";
				d.Get<TextBox>("TextInsuredNameLast").Text = "Lee";
				Assert.True((bool)d.Call("DoValue"));
				Assert.Equal(1, d.Get<Packet>("DataIn").GetInt32("Type"));
				// The page is written, then handed to the system (Process.Start, which finds no
				// handler for it on a machine without a desktop).
				try { Click(d, "PushFireLight_Click"); }
				catch (TargetInvocationException e) { Assert.IsType<Win32Exception>(e.InnerException); }
			});
			string html = File.ReadAllText(page);
			Assert.Contains("action=\"https://eapp.example.com/launch\"", html);
			Assert.Contains("name=\"TaxQualification\" value=\"ROTH\"", html);
			Assert.Contains("name=\"OwnerLastName\" value=\"Lee\"", html);
			Assert.Contains("name=\"AgentNumber\" value=\"A-17\"", html);
			Assert.Contains("name=\"InitialPremium\" value=\"100000.00\"", html);
			Assert.Contains("name=\"FormNumber\" value=\"CAG-FIA7-APP\"", html);
			Assert.Contains("document.forms[0].submit()", html);
		}

		[Fact]
		public void Demo_MenuHasNoCaseCommands()
		{
			List<string> items = new List<string>();
			FormDriver.Run(ProdFormMode.Demo, d => {
				foreach (ToolStripItem item in d.Get<ToolStripMenuItem>("MainFile").DropDownItems) items.Add(item.Name);
				IncomeTests.Product(d, "Contoso Index 7");
				Assert.True((bool)d.Call("DoValue"), string.Join("|", d.Shown));
			});
			Assert.NotEmpty(items);
			foreach (string gone in new[] { "MainFileNew", "MainFileOpen", "MainFileSave", "MainFileSaveAs", "MainFileBackup", "MainFileRestore" }) {
				Assert.DoesNotContain(gone, items);
			}
		}

		[Fact]
		public void Compact_OkReturnsTheCaseToTheHost()
		{
			List<string> asked = new List<string>();
			string remote_name = null;
			FormDriver run = FormDriver.Run(ProdFormMode.Compact, d => {
				remote_name = d.Get<Label>("TextRemoteName").Text;
				Assert.Equal(d.Get<TabPage>("PageDescription"), d.Get<TabControl>("TabMain").SelectedTab);
				d.Get<TextBox>("TextDescription").Text = "Compact case";
				// The proposal state starts on the default state.
				Assert.Equal("Massachusetts", d.Get<ComboBox>("DropPropState").Text);
				d.Get<Button>("PushOK").PerformClick();
				// Mono ends the dialog on its next loop; hidden now, the driver leaves the OK alone.
				if (d.Form.DialogResult == DialogResult.OK) d.Form.Hide();
			}, d => {
				d.Form.DoAction = action => {
					asked.Add(action);
					if (action == "GetFontSize") return 2;
					if (action == "GetUpdateLast") return -1L;
					return null;
				};
				d.Product["ProductIndex"] = "EIA7";
				d.Person["AgentName"] = "Sam Agent";
				d.Person["ClientName"] = "Ann Lee";
				d.Person["ClientAge"] = 60;
				d.Person["ClientStateCode"] = "MA";
				d.In["Premium"] = 100000m;
				d.In["PercDeclared"] = 100m;
			});
			Assert.Equal(new[] { "GetFontSize", "GetUpdateLast" }, asked);
			Assert.Equal("Ann Lee", remote_name);
			Assert.True(DialogResult.OK == run.Result, string.Join("|", run.Shown));
			Assert.Equal("Compact case", run.Describe.GetString("Description"));
			Assert.Equal(100000m, run.In.GetDecimal("Premium"));
			Assert.Equal(60, run.Out.GetInt32("AgeStart"));
			Assert.True(run.Out.GetDecimal("ITRV", 70) > 0m);
		}
	}
}

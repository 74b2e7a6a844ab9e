/*
 * Drives the form through a FormDriver to check the Preview page, PDF export and printing. Helpers
 * fill the names a case needs, reselect a tab so the form reacts to the change, count the page
 * objects in a PDF, and raise mouse events on controls through reflection. Each test runs inside
 * IncomeTests.Full and compares the canvas page total with the preview images, the written PDF, or
 * the packets DataPreview and DataOptPrint. The print test reads the file that the PDF printer
 * queue writes under HOME/PDF.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using Library;
using Xunit;

namespace FormEIA.Tests
{
	/// <summary>The Preview page, Export PDF and Print.</summary>
	public class PreviewTests : UserFolder
	{
		/// <summary>The names of the agent and the client, all that a new case needs to be illustrated.</summary>
		private static void Names(FormDriver d, string agent)
		{
			d.Get<TextBox>("TextAgentNameFirst").Text = agent;
			// The last name is filled only with a first name, so an empty agent leaves both agent
			// boxes empty.
			d.Get<TextBox>("TextAgentNameLast").Text = agent.Length > 0 ? "Agent" : string.Empty;
			d.Get<TextBox>("TextClientNameFirst").Text = "Carl";
			d.Get<TextBox>("TextClientNameLast").Text = "Client";
		}

		private static void Show(FormDriver d, string page)
		{
			// Setting SelectedTab to the tab already shown is no change, so the helper first moves
			// to PageAgent and pumps messages, making the final selection a real switch.
			if (d.Get<TabControl>("TabMain").SelectedTab.Name == page) {
				d.Get<TabControl>("TabMain").SelectedTab = d.Get<TabPage>("PageAgent");
				d.Pump();
			}
			d.Get<TabControl>("TabMain").SelectedTab = d.Get<TabPage>(page);
			d.Pump();
		}

		private static int PdfPages(string file)
		{
			// Code page 28591 maps each byte to one character, so binary streams cannot break the
			// read. The [^s] skips the "/Pages" tree node: a file with one /Pages and three /Page
			// dictionaries counts 3.
			return Regex.Matches(File.ReadAllText(file, System.Text.Encoding.GetEncoding(28591)), @"/Type\s*/Page[^s]").Count;
		}

		[Fact]
		public void PreviewShowsThePagesOfACompleteCaseAndNoneWithoutAgent()
		{
			IncomeTests.Full(d => {
				Names(d, "Ann");
				Show(d, "PagePreview");
				Canvas canvas = d.Get<Canvas>("TheCanvas");
				CtrlPreview preview = d.Get<CtrlPreview>("PreviewPrint");
				Assert.True(canvas.PageTotal >= 2, "cover and ledger ");
				// Every index below PageTotal has an image and the index PageTotal has none, so
				// the preview holds exactly PageTotal pages.
				for (int i = 0; i < canvas.PageTotal; i++) Assert.NotNull(preview[i]);
				Assert.Null(preview[canvas.PageTotal]);
				Assert.Empty(d.Shown);

				// With no agent name, the preview drops all pages, shows one message and sends the
				// user back to the Agent tab.
				Names(d, string.Empty);
				Show(d, "PagePreview");
				Assert.Equal(0, canvas.PageTotal);
				Assert.Null(preview[0]);
				Assert.Contains("Enter the agent name.", d.Shown.Single());
				Assert.Equal("PageAgent", d.Get<TabControl>("TabMain").SelectedTab.Name);
			});
		}

		private static void Mouse(Control c, string what, int x, int y)
		{
			// The OnMouse methods are protected on Control, hence the NonPublic lookup. Each event
			// is a single left-button click with no wheel delta.
			typeof(Control).GetMethod("OnMouse" + what, BindingFlags.Instance | BindingFlags.NonPublic)
				.Invoke(c, new object[] { new MouseEventArgs(MouseButtons.Left, 1, x, y, 0) });
		}

		/// <summary>Clicks the middle of the preview's first hot spot (the client signature line).</summary>
		private static void ClickSignature(CtrlPreview preview)
		{
			BindingFlags any = BindingFlags.Instance | BindingFlags.NonPublic;
			object spot = ((System.Collections.ArrayList)typeof(CtrlPreview).GetField("spots", any).GetValue(preview))[0];
			int page = (int)spot.GetType().GetField("page").GetValue(spot);
			System.Drawing.RectangleF place = (System.Drawing.RectangleF)spot.GetType().GetField("place").GetValue(spot);
			System.Drawing.Rectangle b = (System.Drawing.Rectangle)typeof(CtrlPreview).GetMethod("PageBounds", any).Invoke(preview, new object[] { page });
			// The place is given in fractions of the page, as the scaling by the page bounds
			// shows. For example, X 0.1 and width 0.2 on bounds at X 50 with width 500 gives 50 +
			// 0.2 * 500 = 150.
			Mouse(preview, "Click", (int)(b.X + (place.X + place.Width / 2) * b.Width), (int)(b.Y + (place.Y + place.Height / 2) * b.Height));
		}

		[Fact]
		public void SigningOnThePreviewDrawsTheSignatureAndMarksTheCase()
		{
			IncomeTests.Full(d => {
				Names(d, "Ann");
				Show(d, "PagePreview");
				CtrlPreview preview = d.Get<CtrlPreview>("PreviewPrint");
				Packet kept = d.Get<Packet>("DataPreview");
				Assert.False(kept.GetBoolean("IsSigned"));
				System.Drawing.Image unsigned = preview[0];
				d.Answers.Enqueue(pad => {
					Control panel = pad.Controls["PanelPad"];
					Mouse(panel, "Down", 20, 40);
					// Draws a zigzag stroke whose y is 40 + x % 60, with x running from 20 to 380
					// in steps of 20.
					for (int x = 20; x < 400; x += 20) Mouse(panel, "Move", x, 40 + (x % 60));
					Mouse(panel, "Up", 400, 60);
					// Return, as the user presses it after signing, reaches the control with the focus.
					OutlayTests.Post(pad.ActiveControl, 0x100, (int)Keys.Return, 0, false);
				});
				ClickSignature(preview);
				Assert.True(kept.GetBoolean("IsSigned"));
				// Signing replaces the first page's image.
				Assert.NotSame(unsigned, preview[0]);

				// Clicking the line of a signed case asks whether to remove the signature. It is
				// Shown[1] because the pad was Shown[0].
				d.Answers.Enqueue(ask => { ask.DialogResult = DialogResult.Yes; ask.Close(); });
				ClickSignature(preview);
				Assert.Contains("Remove the signature?", d.Shown[1]);
				Assert.False(kept.GetBoolean("IsSigned"));
			});
		}

		[Fact]
		public void ExportPdfWritesAPageForEveryCanvasPage()
		{
			// A fresh name per run, deleted in the finally block even when an assertion fails.
			string file = Path.Combine(Path.GetTempPath(), "Preview" + Guid.NewGuid().ToString("N") + ".pdf");
			try {
				IncomeTests.Full(d => {
					Names(d, "Ann");
					Show(d, "PagePreview");
					d.Get<InitFile>("Init").TokenSet("ExportPDF", file);
					d.Answers.Enqueue(Press("Save"));
					d.Get<Button>("PushExportPDF").PerformClick();
					Assert.Single(d.Shown);
					Assert.Equal(d.Get<Canvas>("TheCanvas").PageTotal, PdfPages(file));
				});
			} finally {
				File.Delete(file);
			}
		}

		[Fact]
		public void PrintSendsEveryPageToThePrinter()
		{
			string home = Path.Combine(Environment.GetEnvironmentVariable("HOME"), "PDF");
			Directory.CreateDirectory(home);
			// One second back, so a file stamped at the start of the run still counts as new.
			DateTime before = DateTime.Now.AddSeconds(-1);
			int pages = 0;
			IncomeTests.Full(d => {
				Assert.True(d.Get<Button>("PushPrint").Enabled, "a printer is installed (CI sets up the PDF queue)");
				Names(d, "Ann");
				Show(d, "PagePreview");
				pages = d.Get<Canvas>("TheCanvas").PageTotal;
				d.Answers.Enqueue(dialog => { dialog.DialogResult = DialogResult.OK; dialog.Close(); });
				d.Get<Button>("PushPrint").PerformClick();
				Assert.Single(d.Shown);
			});
			string printed = null;
			// Polls every half second, at most 60 times, which is 30 seconds.
			for (int k = 0; k < 60 && printed == null; k++) {
				Thread.Sleep(500);
				printed = Directory.GetFiles(home, "*.pdf").FirstOrDefault(f => File.GetLastWriteTime(f) >= before);
			}
			Assert.NotNull(printed);
			// Waits again so the queue can finish writing the file before it is read.
			Thread.Sleep(500);
			Assert.Equal(pages, PdfPages(printed));
			File.Delete(printed);
		}

		[Fact]
		public void PrintOptionsAlwaysHaveCoverAndLedgerAndTheIncomePagesOnlyWithIncome()
		{
			IncomeTests.Full(d => {
				// Cover and ledger cannot be unchecked; DataOptPrint keeps both at 1.
				Assert.False(d.Get<CheckBox>("CheckPrintCover").Enabled);
				Assert.False(d.Get<CheckBox>("CheckPrintLedger").Enabled);
				Names(d, "Ann");
				d.Get<RadioButton>("RadioIncNone").Checked = true;
				Show(d, "PagePreview");
				Packet opt = d.Get<Packet>("DataOptPrint");
				Assert.Equal(1, opt.GetInt32("PageCover"));
				Assert.Equal(1, opt.GetInt32("PageLedger"));
				Assert.False(opt.TestValue("PageOption"));
				// The page total with no income choice, the base for the counts that follow:
				// annuitization adds one page and the rider adds two.
				int plain = d.Get<Canvas>("TheCanvas").PageTotal;

				Show(d, "PageIncome");
				RadioButton ann = d.Get<RadioButton>("RadioIncAnn");
				Assert.True(ann.Enabled, "the product offers annuitization");
				ann.Checked = true;
				d.Get<CheckBox>("CheckAnnOpt1").Checked = true;
				Show(d, "PagePreview");
				Assert.Equal(1, opt.GetInt32("PageOption"));
				Assert.Equal(0, opt.GetInt32("PageIncome"));
				Assert.Equal(plain + 1, d.Get<Canvas>("TheCanvas").PageTotal);

				// A rider with a supplement turns the income box on: option and income pages.
				Show(d, "PageIncome");
				d.Get<RadioButton>("RadioIncRider").Checked = true;
				Assert.True(d.Get<CheckBox>("CheckPrintIncome").Checked);
				Show(d, "PagePreview");
				Assert.Equal(1, opt.GetInt32("PageIncome"));
				Assert.Equal(plain + 2, d.Get<Canvas>("TheCanvas").PageTotal);
				Assert.Empty(d.Shown);
			});
		}
	}
}

using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Library;
using Xunit;

namespace FormEIA.Tests
{
	/// <summary>Help/About, the update check, and the home-office keys (unlock and debug).</summary>
	public class HomeOfficeTests : UserFolder
	{
		/// <summary>No password ships; a test gives the form its own, as a deployer's settings would.</summary>
		internal static Action<FormDriver> Password(string pass)
		{
			return d => typeof(FormEIA).GetField("UnlockPass", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(d.Form, pass);
		}

		internal static void Key(FormDriver d, Keys key)
		{
			d.Call("FormEIA_KeyDown", d.Form, new KeyEventArgs(key | Keys.Control));
		}

		private static void StampLastCheck(DateTime when)
		{
			Directory.CreateDirectory(Work);
			File.WriteAllText(Work + "Update.Last", when.Ticks.ToString());
		}

		[Fact]
		public void AboutShowsTheVersionAndProduct()
		{
			FormDriver d = Run(f => Menu(f, "MainHelpAbout"));
			string about = d.Shown.Single();
			Assert.Contains("Version " + typeof(FormEIA).Assembly.GetName().Version, about);
			Assert.Contains("Next update check: " + DateTime.Now.AddDays(1).ToShortDateString(), about);
		}

		/// <summary>With DayCount=1 a check made 12 hours ago is not due, one made 2 days ago is: the
		/// form asks before it shows, and a No counts as a check, so the next start does not ask.</summary>
		[Fact]
		public void UpdateCheckAsksOnlyWhenDue()
		{
			StampLastCheck(DateTime.Now.AddHours(-12));
			FormDriver shown = Run(f => { });
			Assert.Empty(shown.Shown);

			StampLastCheck(DateTime.Now.AddDays(-2));
			bool ran = false;
			FormDriver asked = Run(f => ran = true, f => f.Answers.Enqueue(Press("No")));
			Assert.False(ran);
			Assert.Equal(DialogResult.Cancel, asked.Result);
			Assert.Contains("Check now?", asked.Shown.Single());

			FormDriver again = Run(f => ran = true);
			Assert.True(ran);
			Assert.Empty(again.Shown);
		}

		/// <summary>File, Update asks, and Yes closes the form to run the update, which finds nothing newer.</summary>
		[Fact]
		public void FileUpdateRunsTheUpdateAfterTheFormCloses()
		{
			FormDriver d = Run(f => {
				f.Answers.Enqueue(Press("Yes"));
				f.Answers.Enqueue(Press("OK"));
				Menu(f, "MainFileUpdate");
				Assert.Equal(DialogResult.Ignore, f.Form.DialogResult);
				f.Form.Close();
			});
			Assert.Equal(DialogResult.Ignore, d.Result);
			Assert.Contains("No newer version", d.Shown.Last());
		}

		[Fact]
		public void UnlockWithTheRightPasswordShowsTheHomeOfficePanel()
		{
			Run(f => {
				f.Answers.Enqueue(Type("TextPassword", "deployer's own", "OK"));
				f.Answers.Enqueue(Press("OK"));
				Key(f, Keys.F1);
				Assert.True(f.Get<bool>("IsHomeOffice"));
				f.Get<TabControl>("TabMain").SelectedTab = f.Get<TabPage>("PageOutlay");
				Assert.True(f.Get<Panel>("PanelInherited").Visible);
				f.Answers.Enqueue(Press("OK"));
				Key(f, Keys.F1);
				Assert.False(f.Get<bool>("IsHomeOffice"));
				f.Get<TabControl>("TabMain").SelectedTab = f.Get<TabPage>("PageOutlay");
				Assert.False(f.Get<Panel>("PanelInherited").Visible);
				f.Answers.Enqueue(Press("No"));
			}, Password("deployer's own"));
		}

		[Fact]
		public void UnlockWithAWrongPasswordIsRefused()
		{
			FormDriver d = Run(f => {
				f.Answers.Enqueue(Type("TextPassword", "Deployer's own", "OK"));
				Key(f, Keys.F1);
				Assert.False(f.Get<bool>("IsHomeOffice"));
				f.Answers.Enqueue(Press("No"));
			}, Password("deployer's own"));
			Assert.Contains("The password is not correct.", d.Shown[1]);
		}

		/// <summary>Without a configured password Ctrl+F1 does nothing, and Ctrl+F2 needs home office.</summary>
		[Fact]
		public void HomeOfficeKeysNeedAPasswordAndHomeOffice()
		{
			FormDriver d = Run(f => {
				Key(f, Keys.F1);
				Key(f, Keys.F2);
				Assert.False(f.Get<bool>("IsHomeOffice"));
				Assert.False(f.Get<bool>("IsDebug"));
			});
			Assert.Empty(d.Shown);
		}

		/// <summary>Ctrl+F2 in home office turns debug on; a Values run then shows the engine's debug file.</summary>
		[Fact]
		public void DebugShowsTheEnginesDebugFileAfterValues()
		{
			FormDriver d = Run(f => {
				Fill(f, "Debug");
				f.Answers.Enqueue(Type("TextPassword", "pass", "OK"));
				f.Answers.Enqueue(Press("OK"));
				Key(f, Keys.F1);
				f.Answers.Enqueue(Press("OK"));
				Key(f, Keys.F2);
				Assert.True(f.Get<bool>("IsDebug"));
				f.Answers.Enqueue(Press("Close"));
				Assert.True((bool)f.Call("DoValue"));
				f.Answers.Enqueue(Press("No"));
			}, Password("pass"));
			Assert.StartsWith("Debug - ", d.Shown[3]);
		}
	}
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Library;
using Xunit;

namespace FormEIA.Tests
{
	/// <summary>
	/// Each test gets its own per-user folder (XDG_DATA_HOME), where the form keeps its settings,
	/// its saved cases and the time of the last update check.
	/// </summary>
	public class UserFolder : IDisposable
	{
		public readonly string Home = Path.Combine(Path.GetTempPath(), "FormEIA.Tests." + Guid.NewGuid().ToString("N"));
		private readonly string was = Environment.GetEnvironmentVariable("XDG_DATA_HOME");

		public UserFolder()
		{
			Directory.CreateDirectory(Home);
			Environment.SetEnvironmentVariable("XDG_DATA_HOME", Home);
		}

		public void Dispose()
		{
			Environment.SetEnvironmentVariable("XDG_DATA_HOME", was);
			try { Directory.Delete(Home, true); } catch { }
		}

		/// <summary>The form's per-user folder (settings, update stamp) and its store of cases.</summary>
		public static string Work { get { return WorkPath.FolderBuild(WorkPathType.Regional, "CAG", "CAG_EIA"); } }
		public static string Store { get { return Work + "Storage" + Path.DirectorySeparatorChar; } }

		// Dialog answers.
		public static IEnumerable<Control> All(Control c)
		{
			foreach (Control child in c.Controls) {
				yield return child;
				foreach (Control grand in All(child)) yield return grand;
			}
		}

		public static Action<Form> Press(string button)
		{
			return f => All(f).OfType<Button>().First(b => b.Text.Replace("&", "") == button).PerformClick();
		}

		public static Action<Form> Type(string box, string text, string button)
		{
			return f => { All(f).First(c => c.Name == box).Text = text; Press(button)(f); };
		}

		/// <summary>The label is as tall as its text wrapped inside it: none of the text is cut.</summary>
		public static bool Whole(Label label)
		{
			return label.Height - label.Padding.Vertical >= TextRenderer.MeasureText(label.Text, label.Font,
				new System.Drawing.Size(label.Width - label.Padding.Horizontal, 0), TextFormatFlags.WordBreak).Height;
		}

		/// <summary>Picks a case in the Open dialog and presses a button.</summary>
		public static Action<Form> Pick(string name, string button)
		{
			return f => {
				ListView list = All(f).OfType<ListView>().First();
				list.Items.Cast<ListViewItem>().First(i => i.Text == name).Selected = true;
				Press(button)(f);
			};
		}

		/// <summary>Gives a file name to a file dialog and accepts it.</summary>
		public static Action<Form> FileName(string file_name)
		{
			return f => {
				All(f).OfType<ComboBox>().First(c => c.DropDownStyle != ComboBoxStyle.DropDownList).Text = file_name;
				All(f).OfType<Button>().First(b => b.Text == "Save" || b.Text == "Open").PerformClick();
			};
		}

		/// <summary>Fills what a case needs to be valid, with the client's last name given.</summary>
		public static void Fill(FormDriver d, string client)
		{
			d.Get<TextBox>("TextAgentNameFirst").Text = "Ann";
			d.Get<TextBox>("TextAgentNameLast").Text = "Agent";
			d.Get<TextBox>("TextAgentNumber").Text = "A100";
			d.Get<TextBox>("TextClientNameFirst").Text = "Carl";
			d.Get<TextBox>("TextClientNameLast").Text = client;
			IncomeTests.Product(d, "Contoso Index 7");
		}

		/// <summary>A script that, when it fails, drops its pending answers and the case's changes, so
		/// the form closes without asking and the failure is reported instead of a hang.</summary>
		public static Action<FormDriver> Safe(Action<FormDriver> script)
		{
			return d => {
				try { script(d); }
				catch {
					d.Answers.Clear();
					typeof(FormEIA).GetField("QuoteDirty", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(d.Form, false);
					throw;
				}
			};
		}

		public static FormDriver Run(Action<FormDriver> script, Action<FormDriver> before = null)
		{
			return FormDriver.Run(ProdFormMode.Full, Safe(script), before);
		}

		public static void Menu(FormDriver d, string item)
		{
			d.Get<ToolStripMenuItem>(item).PerformClick();
			d.Pump();
		}
	}

	public class StoreTests : UserFolder
	{
		[Fact]
		public void SaveThenOpenRestoresTheCase()
		{
			Run(d => {
				Fill(d, "Smith");
				d.Answers.Enqueue(Type("TextName", "Smith case", "OK"));
				Menu(d, "MainFileSave");
				Menu(d, "MainFileNew");
				Assert.Equal("", d.Get<TextBox>("TextClientNameLast").Text);
				d.Answers.Enqueue(Pick("Smith case", "Open"));
				Menu(d, "MainFileOpen");
				Assert.Equal("Smith", d.Get<TextBox>("TextClientNameLast").Text);
				Assert.Equal("A100", d.Get<TextBox>("TextAgentNumber").Text);
			});
			Assert.Single(Directory.GetFiles(Store));
		}

		[Fact]
		public void BackupThenRestoreBringsBackTheCases()
		{
			string backup = Path.Combine(Home, "cases.NETBackup");
			FormDriver d = Run(f => {
				Fill(f, "Jones");
				f.Answers.Enqueue(Type("TextName", "Jones", "OK"));
				Menu(f, "MainFileSave");
				f.Answers.Enqueue(FileName(backup));
				f.Answers.Enqueue(Press("OK"));
				Menu(f, "MainFileBackup");
				foreach (string c in Directory.GetFiles(Store)) System.IO.File.Delete(c);
				f.Answers.Enqueue(FileName(backup));
				f.Answers.Enqueue(Press("Yes"));
				f.Answers.Enqueue(Press("OK"));
				Menu(f, "MainFileRestore");
			});
			Assert.True(System.IO.File.Exists(backup));
			Assert.Contains(d.Shown, s => s.Contains("1 saved cases were restored."));
			Assert.Equal("Jones", FileStore.Load(Store, "Jones").Cast<Packet>().First(p => (string)p.Tag == "Person").GetString("ClientNameLast"));
		}

		[Fact]
		public void FontSizeIsKeptForTheNextStart()
		{
			Run(d => Menu(d, "MainViewSizeLarge"));
			Run(d => {
				Assert.Equal(3, d.Get<int>("font_size"));
				Assert.True(d.Get<ToolStripMenuItem>("MainViewSizeLarge").Checked);
				Assert.False(d.Get<ToolStripMenuItem>("MainViewSizeMedium").Checked);
			});
		}

		/// <summary>New on a changed case asks to save it: Cancel keeps the case, No drops it, Yes
		/// saves it under a name asked for and then starts the new one.</summary>
		[Fact]
		public void NewOnAChangedCaseAsksToSave()
		{
			FormDriver d = Run(f => {
				Fill(f, "Brown");
				f.Answers.Enqueue(Press("Cancel"));
				Menu(f, "MainFileNew");
				Assert.Equal("Brown", f.Get<TextBox>("TextClientNameLast").Text);
				f.Answers.Enqueue(Press("No"));
				Menu(f, "MainFileNew");
				Assert.Equal("", f.Get<TextBox>("TextClientNameLast").Text);
				Fill(f, "Green");
				f.Answers.Enqueue(Press("Yes"));
				f.Answers.Enqueue(Type("TextName", "Green", "OK"));
				Menu(f, "MainFileNew");
				Assert.Equal("", f.Get<TextBox>("TextClientNameLast").Text);
				Menu(f, "MainFileNew");
			});
			Assert.Equal(4, d.Shown.Count);
			Assert.Equal(3, d.Shown.Count(s => s.Contains("Save changes?")));
			Assert.Single(Directory.GetFiles(Store));
			Assert.Equal("Green", FileStore.Load(Store, "Green").Cast<Packet>().First(p => (string)p.Tag == "Person").GetString("ClientNameLast"));
		}

		/// <summary>Closing a changed case asks too, and Cancel keeps the form open.</summary>
		[Fact]
		public void CloseOnAChangedCaseAsksAndCancelKeepsTheForm()
		{
			FormDriver d = Run(f => {
				Fill(f, "White");
				f.Answers.Enqueue(Press("Cancel"));
				Menu(f, "MainFileExit");
				Assert.True(f.Form.Visible);
				f.Answers.Enqueue(Press("No"));
			});
			Assert.Equal(DialogResult.Cancel, d.Result);
			Assert.Equal(2, d.Shown.Count);
			Assert.Empty(Directory.GetFiles(Store));
		}

		/// <summary>Save As onto a saved name warns first and replaces it only on a second OK.</summary>
		[Fact]
		public void SaveAsOntoASavedNameWarnsBeforeReplacing()
		{
			bool whole = false;
			FormDriver d = Run(f => {
				Fill(f, "Black");
				f.Answers.Enqueue(Type("TextName", "Black", "OK"));
				Menu(f, "MainFileSaveAs");
				f.Get<TextBox>("TextClientNameLast").Text = "Gray";
				f.Answers.Enqueue(Type("TextName", "black", "OK"));
				f.Answers.Enqueue(Press("Cancel"));
				Menu(f, "MainFileSaveAs");
				Assert.Equal("Black", FileStore.Load(Store, "Black").Cast<Packet>().First(p => (string)p.Tag == "Person").GetString("ClientNameLast"));
				f.Answers.Enqueue(Type("TextName", "black", "OK"));
				f.Answers.Enqueue(dialog => {
					whole = Whole((Label)All(dialog).First(c => c.Name == "LabelReplace"));
					Press("OK")(dialog);
				});
				Menu(f, "MainFileSaveAs");
			});
			Assert.True(whole, "the warning is cut");
			Assert.Contains(d.Shown, s => s.Contains("is already saved. Press OK again to replace it."));
			Assert.Single(Directory.GetFiles(Store));
			Assert.Equal("Gray", FileStore.Load(Store, "Black").Cast<Packet>().First(p => (string)p.Tag == "Person").GetString("ClientNameLast"));
		}

		/// <summary>The default case set in the Open dialog is what New starts from.</summary>
		[Fact]
		public void NewStartsFromTheDefaultCase()
		{
			Run(f => {
				Fill(f, "Default");
				f.Answers.Enqueue(Type("TextName", "Template", "OK"));
				Menu(f, "MainFileSave");
				f.Answers.Enqueue(Pick("Template", "Default"));
				f.Answers.Enqueue(Press("Cancel"));
				Menu(f, "MainFileOpen");
			});
			Run(f => {
				Assert.Equal("Default", f.Get<TextBox>("TextClientNameLast").Text);
			});
		}
	}
}

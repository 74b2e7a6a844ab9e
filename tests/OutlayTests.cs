using System;
using System.Collections;
using System.Diagnostics;
using System.Windows.Forms;
using Library;
using Xunit;

namespace FormEIA.Tests
{
	public class OutlayTests
	{
		internal static void Shot(string name)
		{
			Application.DoEvents();
			Process.Start("import", "-window root /tmp/l/" + name + ".png").WaitForExit();
		}

		/// <summary>Closes the form, answering No to saving the case.</summary>
		internal static void Finish(FormDriver d)
		{
			d.Answers.Enqueue(f => { f.DialogResult = DialogResult.No; f.Close(); });
			d.Form.Close();
		}

		[Fact]
		public void Explore()
		{
			FormDriver.Run(ProdFormMode.Full, d => {
				IncomeTests.Product(d, "Contoso Index Bonus 10");
				TabControl tabs = d.Get<TabControl>("TabMain");
				tabs.SelectedTab = d.Get<TabPage>("PageOutlay");
				Shot("outlay");
				CtrlLedger g = d.Get<CtrlLedger>("GridStrategy");
				Console.WriteLine("form " + d.Form.Size + " min " + d.Form.MinimumSize + " font " + d.Form.Font.Size);
				Console.WriteLine("grid " + g.GridWidth + "x" + g.GridHeight + " " + g.Bounds + " head " + g.HeadingSize);
				d.Call("GridInputOpen", 0);
				Shot("edit");
				Control ac = d.Form.ActiveControl; while (ac is ContainerControl && ((ContainerControl)ac).ActiveControl != null) ac = ((ContainerControl)ac).ActiveControl;
				Console.WriteLine("focused " + (ac == null ? "null" : ac.Name + " " + ac.GetType().Name));
				d.Call("GridInput_KeyDown", ac, new KeyEventArgs(Keys.Tab));
				Shot("tab");
				Console.WriteLine("after tab " + g[3, 4] + " total " + g[3,3]);
				Finish(d);
			});
		}
	}
}

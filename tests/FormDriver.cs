using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Library;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FormEIA.Tests
{
	/// <summary>
	/// Drives the real form as a host does: DoForm on one UI thread, a script run once the form is
	/// shown, and every dialog answered so that nothing waits for a person.
	/// </summary>
	public class FormDriver
	{
		private static readonly BlockingCollection<Action> jobs = new BlockingCollection<Action>();

		static FormDriver()
		{
			Thread ui = new Thread(() => { foreach (Action job in jobs.GetConsumingEnumerable()) job(); });
			ui.SetApartmentState(ApartmentState.STA);
			ui.IsBackground = true;
			ui.Start();
		}

		public FormEIA Form;
		public Packet Product = new Packet(), Describe = new Packet(), Person = new Packet(),
			In = new Packet(), Out = new Packet(), OptPrint = new Packet();
		public Canvas Canvas = new Canvas();
		public ArrayList Graphs = new ArrayList();
		/// <summary>The text of every dialog shown, in order.</summary>
		public List<string> Shown = new List<string>();
		/// <summary>Answers for the next dialogs: each is given the dialog and closes it.</summary>
		public Queue<Action<Form>> Answers = new Queue<Action<Form>>();

		/// <summary>Runs DoForm in the mode; the script runs when the form shows, then the form is
		/// closed with Cancel unless the script closed it.</summary>
		public static FormDriver Run(ProdFormMode mode, Action<FormDriver> script, Action<FormDriver> before = null)
		{
			FormDriver d = new FormDriver();
			Exception failure = null;
			ManualResetEvent done = new ManualResetEvent(false);
			jobs.Add(() => {
				try {
					d.Form = new FormEIA();
					if (before != null) before(d);
					System.Windows.Forms.Timer answer = new System.Windows.Forms.Timer();
					answer.Interval = 100;
					answer.Tick += (s, e) => d.AnswerDialogs();
					answer.Start();
					d.Form.Shown += (s, e) => d.Form.BeginInvoke((Action)(() => {
						try { script(d); } catch (Exception ex) { failure = ex; }
						if (d.Form.Visible && d.Form.DialogResult == DialogResult.None) { d.Form.DialogResult = DialogResult.Cancel; d.Form.Close(); }
						// A close that a dialog's answer refused would keep the form, and this thread, forever.
						System.Windows.Forms.Timer check = new System.Windows.Forms.Timer();
						check.Interval = 3000;
						check.Tick += (s2, e2) => {
							check.Stop();
							if (d.Form.Visible) { failure = failure ?? new Exception("the form refused to close"); d.Form.Hide(); }
						};
						check.Start();
					}));
					using (Form parent = new Form()) {
						d.Result = d.Form.DoForm(parent, mode, d.Product, d.Describe, d.Person, d.In, d.Out,
							d.OptPrint, d.Canvas, d.Graphs, null, null, null);
					}
					answer.Stop();
					d.Form.Dispose();
				} catch (Exception ex) { failure = failure ?? ex; }
				done.Set();
			});
			Assert.True(done.WaitOne(TimeSpan.FromMinutes(3)), "the form did not finish");
			if (failure != null) throw new Exception("the form failed", failure);
			return d;
		}

		public DialogResult Result;

		private void AnswerDialogs()
		{
			foreach (Form f in new ArrayList(Application.OpenForms)) {
				if (f == Form || !f.Visible || !f.Modal) continue;
				Shown.Add(DialogText(f));
				if (Answers.Count > 0) Answers.Dequeue()(f);
				else { f.DialogResult = DialogResult.Cancel; f.Close(); }
			}
		}

		/// <summary>The texts of a dialog's controls, joined by new lines.</summary>
		public static string DialogText(Control c)
		{
			string text = c.Text;
			foreach (Control child in c.Controls) text += "\n" + DialogText(child);
			return text;
		}

		/// <summary>A private field of the form, such as a control.</summary>
		public T Get<T>(string name)
		{
			return (T)typeof(FormEIA).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(Form);
		}

		/// <summary>Calls a private method of the form.</summary>
		public object Call(string name, params object[] args)
		{
			return typeof(FormEIA).GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(Form, args);
		}

		/// <summary>Lets the form handle what is queued for it, such as posted events.</summary>
		public void Pump()
		{
			Application.DoEvents();
		}
	}
}

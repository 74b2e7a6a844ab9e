/*
 * Each test runs the form in Full mode through FormDriver.Run: it sets controls, fires their Leave
 * handlers by name, then either pulls the form into its packets (PullDataPerson, PullDataIn) and
 * checks copies of them, or calls DoValue or DoOutput and checks the messages shown and the tab
 * left selected. A dialog is answered by an action queued on d.Answers before the step that opens
 * it. Every script ends by queuing a No, which the agent test shows goes to the save-changes
 * question asked on close.
 */
using System;
using System.Windows.Forms;
using Library;
using Xunit;

namespace FormEIA.Tests
{
	/// <summary>The Agent page, the Client page and the FireLight Owner and Insured pages, and the
	/// age and name rules they rest on.</summary>
	public class PersonTests : UserFolder
	{
		/// <summary>
		/// Setting Text from code moves no focus, so Leave never fires on its own; the handler
		/// named control + "_Leave" is called directly so that the age, date and agency rules run.
		/// </summary>
		private static void Leave(FormDriver d, string control)
		{
			d.Call(control + "_Leave", d.Form, EventArgs.Empty);
		}

		/// <summary>
		/// Fills a new Packet by Import from the form's packet, so asserts made after Run read this
		/// object and not the field the form keeps changing, for example when FireLight is turned
		/// off again.
		/// </summary>
		internal static Packet Copy(FormDriver d, string packet)
		{
			Packet copy = new Packet();
			copy.Import(d.Get<Packet>(packet));
			return copy;
		}

		/// <summary>
		/// FindStringExact gives -1 for a missing entry, which clears the selection; the assert
		/// then fails with the wanted text instead of going on with a blank choice.
		/// </summary>
		private static void Select(ComboBox drop, string text)
		{
			drop.SelectedIndex = drop.FindStringExact(text);
			Assert.Equal(text, drop.Text);
		}

		[Fact]
		public void AgentPage_GroupFiltersProductsAndStateGoesToClient()
		{
			Packet person = null;
			FormDriver run = FormDriver.Run(ProdFormMode.Full, d => {
				d.Get<TextBox>("TextAgentNameFirst").Text = "Ann";
				d.Get<TextBox>("TextAgentNameLast").Text = "Agent";
				d.Get<TextBox>("TextAgentAgency").Text = "North Agency";
				// The agency is typed and left before the group is chosen, so the test sees the
				// bank channel clear a real value, not an empty one.
				Leave(d, "TextAgentAgency");
				d.Get<TextBox>("TextAgentNumber").Text = "A100";
				ComboBox group = d.Get<ComboBox>("DropAgentGroup");
				// The Home Office group is listed only in home-office mode.
				Assert.Equal(new[] { "All Agents", "Bank Channel", "Independent Marketing" }, StartTests.Items(group));
				// Choosing the group filters the product list and turns off the agency box,
				// emptying it.
				Select(group, "Bank Channel");
				// The bank channel, muted in the profile, sells Contoso Index 7 only and takes no agency.
				Assert.Equal(new[] { "Contoso Index 7" }, StartTests.Items(d.Get<ComboBox>("DropProduct")));
				Assert.False(d.Get<TextBox>("TextAgentAgency").Enabled);
				Assert.Equal("", d.Get<TextBox>("TextAgentAgency").Text);
				// Only the agent state is set; the client and proposal states must follow it.
				Select(d.Get<ComboBox>("DropAgentState"), "Connecticut");
				Assert.Equal("Connecticut", d.Get<ComboBox>("DropClientState").Text);
				Assert.Equal("Connecticut", d.Get<ComboBox>("DropPropState").Text);
				// With false the pull fills DataPerson from the controls, and the copy holds the
				// codes and the joined name checked below.
				d.Call("PullDataPerson", false);
				person = Copy(d, "DataPerson");
				d.Answers.Enqueue(Press("No"));
			});
			// The last message shown is the save question that the queued No answers.
			Assert.Contains("Save changes?", run.Shown[run.Shown.Count - 1]);
			Assert.Equal("Ann Agent", person.GetString("AgentName"));
			Assert.Equal("BANK", person.GetString("AgentGroup"));
			Assert.Equal("A100", person.GetString("AgentNumber"));
			Assert.Equal("CT", person.GetString("AgentStateCode"));
			Assert.Equal("CT", person.GetString("ClientStateCode"));
			Assert.Equal("Connecticut", person.GetString("ClientStateName"));
		}

		[Fact]
		public void FireLight_OwnerAndInsuredPagesFollowTheClient()
		{
			Packet person = null, data_in = null;
			// The last birthday was ten days ago, so the age is 70 whether counted at the last or
			// the nearest birthday.
			DateTime dob = DateTime.Today.AddYears(-70).AddDays(-10);
			FormDriver.Run(ProdFormMode.Full, d => {
				d.Get<TextBox>("TextClientNameFirst").Text = "Carl";
				d.Get<TextBox>("TextClientNameLast").Text = "Client";
				d.Get<RadioButton>("RadioClientSexFemale").Checked = true;
				Select(d.Get<ComboBox>("DropClientState"), "Ohio");
				d.Get<CheckBox>("CheckClientDOB").Checked = true;
				d.Get<CtrlDate>("DateClientDOB").Value = dob;
				Leave(d, "DateClientDOB");
				Assert.Equal("70", d.Get<TextBox>("TextClientAge").Text);

				// FireLight: the client becomes the insured (annuitant) of the Insured page.
				d.Get<CheckBox>("CheckFireLight").Checked = true;
				TabControl tabs = d.Get<TabControl>("TabMain");
				Assert.Equal(new[] { "PageAgent", "PageOwner", "PageInsured" },
					new[] { tabs.TabPages[0].Name, tabs.TabPages[1].Name, tabs.TabPages[2].Name });
				Assert.False(tabs.TabPages.Contains(d.Get<TabPage>("PageClient")));
				Assert.Equal("Carl", d.Get<TextBox>("TextInsuredNameFirst").Text);
				Assert.Equal("Ohio", d.Get<ComboBox>("DropInsuredState").Text);
				Assert.True(d.Get<CheckBox>("CheckInsuredDOB").Checked);
				Assert.Equal(dob, d.Get<CtrlDate>("DateInsuredDOB").Value);
				Assert.Equal("70", d.Get<TextBox>("TextInsuredAge").Text);
				Assert.True(d.Get<RadioButton>("RadioInsuredSexFemale").Checked);

				// A separate owner starts in the insured's state and age; the age follows the DOB.
				d.Get<CheckBox>("CheckHasOwner").Checked = true;
				Assert.Equal("Ohio", d.Get<ComboBox>("DropOwnerState").Text);
				Assert.Equal("70", d.Get<TextBox>("TextOwnerAge").Text);
				d.Get<TextBox>("TextOwnerNameFirst").Text = "Olga";
				d.Get<TextBox>("TextOwnerNameLast").Text = "Owner";
				d.Get<CheckBox>("CheckOwnerDOB").Checked = true;
				// One day past the 55th birthday gives 55 at both the last and the nearest
				// birthday.
				d.Get<CtrlDate>("DateOwnerDOB").Value = DateTime.Today.AddYears(-55).AddDays(-1);
				Leave(d, "DateOwnerDOB");
				Assert.Equal("55", d.Get<TextBox>("TextOwnerAge").Text);
				// A plainly typed age moves the birth date with it, on every person box.
				d.Get<CheckBox>("CheckOwnerDOB").Checked = false;
				// With the date unticked the typed age rules, and leaving the box moves the hidden
				// date so that CalcAgeLast on it gives 58 again.
				d.Get<TextBox>("TextOwnerAge").Text = "58";
				Leave(d, "TextOwnerAge");
				Assert.Equal(58, PersonAge.CalcAgeLast(d.Get<CtrlDate>("DateOwnerDOB").Value));
				// Joint owner and joint annuitant start at the client's age.
				d.Get<CheckBox>("CheckHasOwn2").Checked = true;
				Assert.Equal("70", d.Get<TextBox>("TextOwn2Age").Text);
				d.Get<TextBox>("TextOwn2Age").Text = "64";
				Leave(d, "TextOwn2Age");
				Assert.Equal(64, PersonAge.CalcAgeLast(d.Get<CtrlDate>("DateOwn2DOB").Value));
				d.Get<TextBox>("TextOwn2NameFirst").Text = "Jo";
				d.Get<TextBox>("TextOwn2NameLast").Text = "Owner";
				d.Get<CheckBox>("CheckHasIns2").Checked = true;
				d.Get<TextBox>("TextIns2NameFirst").Text = "Jan";
				d.Get<TextBox>("TextIns2NameLast").Text = "Client";
				// The leading zero is dropped when the box is left, and the date follows the
				// cleaned age.
				d.Get<TextBox>("TextIns2Age").Text = "066";
				Leave(d, "TextIns2Age");
				Assert.Equal("66", d.Get<TextBox>("TextIns2Age").Text);
				Assert.Equal(66, PersonAge.CalcAgeLast(d.Get<CtrlDate>("DateIns2DOB").Value));
				d.Get<TextBox>("TextIns2Age").Text = "67";
				Leave(d, "TextIns2Age");
				Assert.Equal(67, PersonAge.CalcAgeLast(d.Get<CtrlDate>("DateIns2DOB").Value));
				// Both pulls run before the copies: the client goes to DataPerson, while the owner
				// and the joint people go to DataIn.
				d.Call("PullDataPerson", false);
				d.Call("PullDataIn", false);
				person = Copy(d, "DataPerson");
				data_in = Copy(d, "DataIn");

				// Turning FireLight off brings the Client page back with the same person.
				d.Get<CheckBox>("CheckFireLight").Checked = false;
				Assert.True(tabs.TabPages.Contains(d.Get<TabPage>("PageClient")));
				Assert.False(tabs.TabPages.Contains(d.Get<TabPage>("PageOwner")));
				Assert.Equal("Carl", d.Get<TextBox>("TextClientNameFirst").Text);
				Assert.Equal(dob, d.Get<CtrlDate>("DateClientDOB").Value);
				Assert.Equal("70", d.Get<TextBox>("TextClientAge").Text);
				d.Answers.Enqueue(Press("No"));
			});
			Assert.Equal("Carl Client", person.GetString("ClientName"));
			Assert.Equal(dob, person.GetDateTime("ClientDOB"));
			Assert.Equal(70, person.GetInt32("ClientAge"));
			Assert.Equal("OH", person.GetString("ClientStateCode"));
			Assert.Equal("Olga Owner", data_in.GetString("OwnerName"));
			Assert.Equal("OH", data_in.GetString("OwnerStateCode"));
			Assert.Equal(58, data_in.GetInt32("OwnerAge"));
			Assert.Equal("Jo Owner", data_in.GetString("Own2Name"));
			Assert.Equal(64, data_in.GetInt32("Own2Age"));
			Assert.Equal("Jan Client", data_in.GetString("Ins2Name"));
			Assert.Equal(67, data_in.GetInt32("Ins2Age"));
		}
		[Fact]
		public void ClientAge_FollowsDateOfBirthAndScreensProducts()
		{
			FormDriver run = FormDriver.Run(ProdFormMode.Full, d => {
				ComboBox products = d.Get<ComboBox>("DropProduct");
				TextBox age = d.Get<TextBox>("TextClientAge");
				d.Get<CheckBox>("CheckClientDOB").Checked = true;
				Assert.False(age.Enabled);
				// 80 at the last birthday and 81 at the nearest: Contoso Index Bonus 10 goes by the
				// nearest age and issues to 80.
				d.Get<CtrlDate>("DateClientDOB").Value = DateTime.Today.AddYears(-80).AddMonths(-7);
				Leave(d, "DateClientDOB");
				Assert.Equal("80", age.Text);
				Assert.Equal(new[] { "Contoso Index 7" }, StartTests.Items(products));
				// Five months past gives 80 at the nearest birthday as well, so both products are
				// offered.
				d.Get<CtrlDate>("DateClientDOB").Value = DateTime.Today.AddYears(-80).AddMonths(-5);
				Leave(d, "DateClientDOB");
				Assert.Equal("80", age.Text);
				Assert.Equal(2, products.Items.Count);
				// Without the date of birth the age typed is the age.
				d.Get<CheckBox>("CheckClientDOB").Checked = false;
				Assert.True(age.Enabled);
				// 86 is past every product's issue age, so the list is empty.
				age.Text = "086";
				Leave(d, "TextClientAge");
				Assert.Equal("86", age.Text);
				Assert.Empty(products.Items);
				d.Call("PullDataPerson", false);
				Assert.Equal(86, d.Get<Packet>("DataPerson").GetInt32("ClientAge"));
				Assert.False(d.Get<Packet>("DataPerson").TestValue("ClientDOB"));
				// An emptied age is 0, and 0 is the age the products are screened by.
				age.Text = string.Empty;
				Leave(d, "TextClientAge");
				Assert.Equal("0", age.Text);
				Assert.Equal(new[] { "Contoso Index 7" }, StartTests.Items(products));
				age.Text = "86";
				Leave(d, "TextClientAge");
				// No product for that age: the Product page sends the user back to the client.
				TabControl tabs = d.Get<TabControl>("TabMain");
				tabs.SelectedTab = d.Get<TabPage>("PageProduct");
				Assert.Same(d.Get<TabPage>("PageClient"), tabs.SelectedTab);
				d.Answers.Enqueue(Press("No"));
			});
			Assert.Contains("There are no products available for this client.", run.Shown[0]);
		}

		[Theory]
		[InlineData(false, "", "Enter the agent name.", "PageAgent")]
		[InlineData(false, "Client", "Enter the client name.", "PageClient")]
		[InlineData(true, "Number", "Enter the agent number.", "PageAgent")]
		[InlineData(true, "Insured", "Enter the annuitant name.", "PageInsured")]
		[InlineData(true, "Owner", "Enter the owner name.", "PageOwner")]
		[InlineData(true, "Own2", "Enter the joint owner name.", "PageOwner")]
		[InlineData(true, "Ins2", "Enter the joint annuitant owner name.", "PageInsured")]
		public void Output_NamesTheMissingPerson(bool firelight, string missing, string message, string page)
		{
			string selected = null;
			FormDriver run = FormDriver.Run(ProdFormMode.Full, d => {
				// missing picks the one name left blank; "" leaves the agent's first name empty
				// and "Number" the agent number.
				if (missing != "") d.Get<TextBox>("TextAgentNameFirst").Text = "Ann";
				if (missing != "Number") d.Get<TextBox>("TextAgentNumber").Text = "A100";
				d.Get<CheckBox>("CheckFireLight").Checked = firelight;
				// Under FireLight the Insured page takes the client's place, so that is the person
				// whose name is filled.
				string person = firelight ? "Insured" : "Client";
				if (missing != person) d.Get<TextBox>("Text" + person + "NameFirst").Text = "Carl";
				IncomeTests.Product(d, "Contoso Index 7");
				if (firelight) {
					// Index 0 is chosen so that the tax list holds a selection and the failure
					// comes from the missing name.
					d.Get<ComboBox>("DropTax").SelectedIndex = 0;
					d.Get<CheckBox>("CheckHasOwner").Checked = true;
					d.Get<CheckBox>("CheckHasOwn2").Checked = true;
					d.Get<CheckBox>("CheckHasIns2").Checked = true;
					foreach (string other in new[] { "Owner", "Own2", "Ins2" }) {
						if (missing != other) d.Get<TextBox>("Text" + other + "NameFirst").Text = "Pat";
					}
				}
				// DoOutput stops at the first missing name; its message is the first one shown,
				// and its page is left selected.
				Assert.False((bool)d.Call("DoOutput"));
				selected = d.Get<TabControl>("TabMain").SelectedTab.Name;
				d.Answers.Enqueue(Press("No"));
			});
			Assert.Contains(message, run.Shown[0]);
			Assert.Equal(page, selected);
		}
		/// <summary>An inherited stretch needs the deceased owner's dates: the pickers start blank
		/// and count only once a date is chosen.</summary>
		[Fact]
		public void InheritedStretch_DeceasedDatesStartBlank()
		{
			FormDriver run = FormDriver.Run(ProdFormMode.Full, d => {
				// Ctrl+F1 opens two dialogs: the password, answered with the one set by
				// HomeOfficeTests.Password, and then a dialog closed with OK.
				d.Answers.Enqueue(Type("TextPassword", "own", "OK"));
				d.Answers.Enqueue(Press("OK"));
				HomeOfficeTests.Key(d, Keys.F1);
				IncomeTests.Product(d, "Contoso Index 7");
				d.Get<CheckBox>("CheckClientDOB").Checked = true;
				d.Get<CtrlDate>("DateClientDOB").Value = new DateTime(1960, 5, 1);
				Leave(d, "DateClientDOB");
				d.Get<CheckBox>("CheckStretchRMD").Checked = true;
				d.Get<TextBox>("TextDeceasedName").Text = "Dan";
				CtrlDate born = d.Get<CtrlDate>("DateDeceasedDOB"), died = d.Get<CtrlDate>("DateDeceasedDOD");
				// The date of birth picker starts with no value, so DoValue fails until a date is
				// set.
				Assert.True(born.NullValue);
				Assert.False((bool)d.Call("DoValue"));
				born.Value = new DateTime(1940, 3, 1);
				Assert.False(born.NullValue);
				// With only the birth date set, the date of death is still missing and DoValue
				// fails again.
				Assert.False((bool)d.Call("DoValue"));
				died.Value = new DateTime(2021, 6, 1);
				Assert.True((bool)d.Call("DoValue"));
				Assert.Equal(new DateTime(2021, 6, 1), d.Get<Packet>("DataIn").GetDateTime("DeceasedDOD"));
				d.Answers.Enqueue(Press("No"));
			}, HomeOfficeTests.Password("own"));
			// Shown[0] and Shown[1] are the two home-office dialogs, so the messages of the two
			// failed DoValue calls come at 2 and 3.
			Assert.Contains("Enter a deceased owner's date of birth", run.Shown[2]);
			Assert.Contains("Enter a deceased owner's date of death", run.Shown[3]);
		}
	}
}

using System;
using System.Windows.Forms;
using Library;
using Xunit;

namespace FormEIA.Tests
{
	/// <summary>The Income page: the income rider and annuitization.</summary>
	public class IncomeTests : UserFolder
	{
		/// <summary>Runs the form in Full mode; on leaving, the case is not saved.</summary>
		internal static FormDriver Full(Action<FormDriver> script)
		{
			return FormDriver.Run(ProdFormMode.Full, d => {
				try { script(d); }
				finally { d.Answers.Clear(); d.Answers.Enqueue(Press("No")); }
			});
		}

		/// <summary>Selects the product listed under name.</summary>
		internal static void Product(FormDriver d, string name)
		{
			ComboBox drop = d.Get<ComboBox>("DropProduct");
			for (int i = 0; i < drop.Items.Count; i++) {
				if (drop.Items[i].ToString() == name) drop.SelectedIndex = i;
			}
			Assert.Equal(name, drop.Text);
		}

		/// <summary>Picks the rider with the spouse option, the rider starting at rider_age.</summary>
		private static void SpouseRider(FormDriver d, int rider_age, string spouse_age)
		{
			Product(d, "Contoso Index 7");
			d.Get<RadioButton>("RadioIncRider").Checked = true;
			d.Get<ComboBox>("DropRiderAge").SelectedItem = rider_age;
			d.Get<RadioButton>("RadioRiderOpt1").Checked = true;
			d.Get<TextBox>("TextSpouseAge").Text = spouse_age;
		}

		/// <summary>Annuitization at ann_age with the joint option and a joint annuitant of joint_age.</summary>
		private static void JointAnnuity(FormDriver d, int ann_age, string joint_age, bool spouse)
		{
			Product(d, "Contoso Index 7");
			d.Get<RadioButton>("RadioIncAnn").Checked = true;
			d.Get<ComboBox>("DropAnnAge").SelectedItem = ann_age;
			d.Get<CheckBox>("CheckAnnOpt7").Checked = true;
			d.Get<TextBox>("TextJointAge").Text = joint_age;
			d.Get<CheckBox>("CheckJointSpouse").Checked = spouse;
		}

		/// <summary>The rider's charge is taken on the benefit base, which rolls up until income starts; the
		/// income is the payout rate of the starting age on that base, also when it starts at once.</summary>
		[Fact]
		public void RiderChosen_ValuesReachDataOut()
		{
			Packet data_in = null, data_out = null, now = null;
			Full(d => {
				Product(d, "Contoso Index 7");
				d.Get<RadioButton>("RadioIncRider").Checked = true;
				Assert.Equal("Lifetime Income Rider", d.Get<ComboBox>("DropRiderItem").Text);
				d.Get<ComboBox>("DropRiderAge").SelectedItem = 70;
				Assert.Equal(11, d.Get<ComboBox>("DropRiderYear").SelectedItem);
				d.Get<RadioButton>("RadioRiderOpt0").Checked = true;
				// Withdrawals beside the rider: answering Yes removes them, from the texts too.
				OutlayTests.Pick(d.Get<ComboBox>("DropWithType"), "Amount");
				d.Get<TextBox>("TextWithAmount").Text = "5000";
				d.Call("TextWithAmount_Leave", d.Form, EventArgs.Empty);
				d.Answers.Enqueue(Press("Yes"));
				Assert.True((bool)d.Call("DoValue"));
				data_in = PersonTests.Copy(d, "DataIn");
				data_out = PersonTests.Copy(d, "DataOut");
				d.Get<CheckBox>("CheckRiderNow").Checked = true;
				Assert.True((bool)d.Call("DoValue"));
				now = PersonTests.Copy(d, "DataOut");
			});
			Assert.Equal("LIR", data_in.GetString("LIBRCode"));
			Assert.Equal(70, data_in.GetInt32("LIBRAge"));
			Assert.Equal("LifeOwner", data_in.GetString("LIBROption"));
			Assert.Equal("Lifetime Income Rider age 70", data_in.GetString("TextRider"));
			Assert.Equal(0m, data_in.GetDecimal("MW", 61));
			Assert.Equal(string.Empty, data_in.GetString("TextWithdrawal"));
			Assert.DoesNotContain("Withdraw", data_in.GetString("TextDescription"));
			// Contoso Index 7: 1.10% charge, 7% simple roll-up for ten years, 5.50% payout at 70.
			Assert.Equal(1100m, data_out.GetDecimal("ICR", 60));
			Assert.Equal(1177m, data_out.GetDecimal("ICR", 61));
			Assert.Equal(0m, data_out.GetDecimal("IRB", 69));
			Assert.Equal(9350m, data_out.GetDecimal("IRB", 70));
			// Started at once: no roll-up, 4.50% payout at 60.
			Assert.Equal(1100m, now.GetDecimal("ICR", 60));
			Assert.Equal(4500m, now.GetDecimal("IRB", 60));
			Assert.Equal(4500m, now.GetDecimal("IRB", 61));
		}

		[Fact]
		public void Annuitization_ValidOptionsAndChoicesReachDataIn()
		{
			Packet data_in = null;
			Full(d => {
				Product(d, "Contoso Index 7");
				d.Get<RadioButton>("RadioIncAnn").Checked = true;
				// At 85 the engine closes the twenty-year certain option; interest-only is not in
				// the product's list.
				d.Get<ComboBox>("DropAnnAge").SelectedItem = 85;
				Assert.False(d.Get<CheckBox>("CheckAnnOpt3").Enabled);
				Assert.False(d.Get<CheckBox>("CheckAnnOpt6").Enabled);
				Assert.True(d.Get<CheckBox>("CheckAnnOpt8").Enabled);
				d.Get<ComboBox>("DropAnnAge").SelectedItem = 70;
				Assert.True(d.Get<CheckBox>("CheckAnnOpt3").Enabled);
				d.Get<CheckBox>("CheckAnnOpt0").Checked = true;
				d.Get<ComboBox>("DropAnnPeriod").SelectedItem = 15;
				d.Get<CheckBox>("CheckAnnOpt3").Checked = true;
				d.Get<CheckBox>("CheckAnnOpt7").Checked = true;
				d.Get<TextBox>("TextJointAge").Text = "58";
				Assert.True((bool)d.Call("DoValue"));
				data_in = d.Get<Packet>("DataIn");
			});
			Assert.Equal(2, data_in.GetInt32("IncomeMode"));
			Assert.Equal(70, data_in.GetInt32("ClientAnnAge"));
			Assert.Equal(3, data_in.SizeArray("AnnOption"));
			Assert.Equal("PeriodCertain", data_in.GetString("AnnOption", 0));
			Assert.Equal("LifeTwentyYear", data_in.GetString("AnnOption", 1));
			Assert.Equal("JointSurvivor", data_in.GetString("AnnOption", 2));
			Assert.Equal(15, data_in.GetInt32("AnnPeriod"));
			Assert.Equal(58 + 10, data_in.GetInt32("JointAnnAge"));
		}

		[Fact]
		public void SpouseAges_AreChecked()
		{
			// More than 25 years between the client and the spouse.
			FormDriver span = Full(d => {
				SpouseRider(d, 70, "30");
				Assert.False((bool)d.Call("DoValue"));
			});
			Assert.Contains(span.Shown, s => s.Contains("25"));
			// The younger life is under 55 when the rider starts: spouse 45 + 1 year.
			FormDriver young = Full(d => {
				SpouseRider(d, 61, "45");
				Assert.False((bool)d.Call("DoValue"));
			});
			Assert.Contains(young.Shown, s => s.Contains("55"));
			// Within both rules the spouse's age at rider start is kept.
			Packet data_in = null;
			Full(d => {
				SpouseRider(d, 70, "57");
				Assert.True((bool)d.Call("DoValue"));
				data_in = d.Get<Packet>("DataIn");
			});
			Assert.Equal("LifeOwnerSpouse", data_in.GetString("LIBROption"));
			Assert.Equal(67, data_in.GetInt32("LIBRSpouseAgeInc"));
		}

		[Fact]
		public void JointAges_AreChecked()
		{
			// Under 45 at the settlement.
			FormDriver young = Full(d => {
				JointAnnuity(d, 70, "30", true);
				Assert.False((bool)d.Call("DoValue"));
			});
			Assert.Contains(young.Shown, s => s.Contains("45") && s.Contains("95"));
			// Over 95 at the settlement.
			FormDriver old = Full(d => {
				JointAnnuity(d, 70, "90", true);
				Assert.False((bool)d.Call("DoValue"));
			});
			Assert.Contains(old.Shown, s => s.Contains("95"));
			// Qualified money and a joint annuitant who is not the spouse: at most 10 years younger
			// than the client at the settlement (70 - 10 = 60; 55 + 10 = 65 passes, 45 + 10 fails).
			FormDriver qualified = Full(d => {
				d.Get<RadioButton>("RadioType1").Checked = true;
				JointAnnuity(d, 70, "45", false);
				Assert.False((bool)d.Call("DoValue"));
				d.Get<TextBox>("TextJointAge").Text = "55";
				Assert.True((bool)d.Call("DoValue"));
			});
			Assert.Contains(qualified.Shown, s => s.Contains("60") && s.Contains("95"));
		}
	}
}

/*
 * Fills the form's controls from the values held in DataIn, one section at a time: state, owners,
 * second insured, type and tax, stretch RMD, allocation percents, premiums, withdrawals, income
 * mode, and rider and annuity options. Most sections first call a Resolve or Setup method so that
 * panel and control Enabled flags match the values already loaded, then read only into the enabled
 * parts, so the order of the sections matters. A date of birth is loaded either from a stored
 * date, from which the age text is derived, or from a stored age, from which a date is computed,
 * and the matching DOB check box records which one was used. Allocation percents go into
 * DataDeclared and the packets in ListIndexed rather than straight into controls, and are then
 * totalled.
 */
#region Using directives

using System;
using System.Collections;
using System.Windows.Forms;

using Library;

#endregion

namespace FormEIA
{
    public partial class FormEIA : ProdForm
    {
        /// <summary>
        /// Where TestValue or TestArray chooses between keys, a stored date of birth wins over the
        /// matching age key, and an array wins over numbered single keys.
        /// </summary>
        private void PushDataIn()
        {
            // setup
            Packet packet;
            int n, i;
            string s;
            DateTime DateTimeValue;
            int AgeValue;
            // state
            if (Mode == ProdFormMode.New)
            {
                // In New mode the state defaults to the client's state from DataPerson and is
                // replaced by PropStateCode only when DataIn holds that key.
                s = DataPerson.GetString("ClientStateCode");
                if (DataIn.TestValue("PropStateCode"))
                {
                    s = DataIn.GetString("PropStateCode");
                }
                DropPropState.SelectedItem = TheState.GetStateItem(DropPropState, s);
            }
            // solution
            solution_in = DataIn.GetPacket("SolutionIn");
            // firelight rider
            if (CheckFireLight.Enabled)
            {
                // Read only while the check box is enabled; otherwise the box keeps its current
                // state.
                CheckFireLight.Checked = DataIn.GetBoolean("HasFireLight");
            }
            // owner
            if (TabMain.TabPages.Contains(PageOwner))
            {
                // owner
                CheckHasOwner.Checked = DataIn.GetBoolean("HasOwner");
                // ResolveHasOwner runs after the check box is set and before PanelOwner.Enabled is
                // read, so the panel follows the loaded HasOwner value.
                ResolveHasOwner();
                if (PanelOwner.Enabled)
                {
                    TextOwnerNameFirst.Text = DataIn.GetString("OwnerNameFirst");
                    TextOwnerNameMiddle.Text = DataIn.GetString("OwnerNameMiddle");
                    TextOwnerNameLast.Text = DataIn.GetString("OwnerNameLast");
                    TextOwnerAddress.Text = DataIn.GetString("OwnerAddress");
                    TextOwnerCity.Text = DataIn.GetString("OwnerCity");
                    DropOwnerState.SelectedItem = TheState.GetStateItem(DropOwnerState, DataIn.GetString("OwnerStateCode"));
                    TextOwnerZip.Text = DataIn.GetString("OwnerZip");
                    if (DataIn.TestValue("OwnerDOB"))
                    {
                        // A stored DOB wins: the age text is derived from it, and CheckOwnerDOB is
                        // set to mark the date as the source.
                        DateTimeValue = DataIn.GetDateTime("OwnerDOB");
                        DateOwnerDOB.Value = DateTimeValue;
                        TextOwnerAge.Text = TextForm.SetInteger(PersonAge.CalcAgeLast(DateTimeValue));
                        CheckOwnerDOB.Checked = true;
                    }
                    else
                    {
                        // Without a DOB, the stored age drives the date through CalcDateOfBirth,
                        // and the check box is cleared so the age stays the source.
                        AgeValue = DataIn.GetInt32("OwnerAge");
                        DateOwnerDOB.Value = PersonAge.CalcDateOfBirth(AgeValue);
                        TextOwnerAge.Text = TextForm.SetInteger(AgeValue);
                        CheckOwnerDOB.Checked = false;
                    }
                    // Called after the DOB check box is set, so it sees which source was loaded.
                    ResolveOwnerDOB();
                    // Sex code 0 selects male, and any other value selects female.
                    if (DataIn.GetInt32("OwnerSex") == 0)
                    {
                        RadioOwnerSexMale.Checked = true;
                    }
                    else
                    {
                        RadioOwnerSexFemale.Checked = true;
                    }
                }
                // owner2
                CheckHasOwn2.Checked = DataIn.GetBoolean("HasOwn2");
                // The second owner follows the same order: set the flag, resolve the panel, then
                // load only if PanelOwn2 is enabled.
                ResolveHasOwn2();
                if (PanelOwn2.Enabled)
                {
                    TextOwn2NameFirst.Text = DataIn.GetString("Own2NameFirst");
                    TextOwn2NameMiddle.Text = DataIn.GetString("Own2NameMiddle");
                    TextOwn2NameLast.Text = DataIn.GetString("Own2NameLast");
                    if (DataIn.TestValue("Own2DOB"))
                    {
                        DateTimeValue = DataIn.GetDateTime("Own2DOB");
                        DateOwn2DOB.Value = DateTimeValue;
                        TextOwn2Age.Text = TextForm.SetInteger(PersonAge.CalcAgeLast(DateTimeValue));
                        CheckOwn2DOB.Checked = true;
                    }
                    else
                    {
                        AgeValue = DataIn.GetInt32("Own2Age");
                        DateOwn2DOB.Value = PersonAge.CalcDateOfBirth(AgeValue);
                        TextOwn2Age.Text = TextForm.SetInteger(AgeValue);
                        CheckOwn2DOB.Checked = false;
                    }
                    ResolveOwn2DOB();
                    if (DataIn.GetInt32("Own2Sex") == 0)
                    {
                        RadioOwn2SexMale.Checked = true;
                    }
                    else
                    {
                        RadioOwn2SexFemale.Checked = true;
                    }
                }
            }
            // insured2
            if (TabMain.TabPages.Contains(PageInsured))
            {
                // The second insured is loaded only when the form shows PageInsured, using the
                // same flag, resolve and DOB-or-age pattern.
                CheckHasIns2.Checked = DataIn.GetBoolean("HasIns2");
                ResolveHasIns2();
                if (PanelIns2.Enabled)
                {
                    TextIns2NameFirst.Text = DataIn.GetString("Ins2NameFirst");
                    TextIns2NameMiddle.Text = DataIn.GetString("Ins2NameMiddle");
                    TextIns2NameLast.Text = DataIn.GetString("Ins2NameLast");
                    if (DataIn.TestValue("Ins2DOB"))
                    {
                        DateTimeValue = DataIn.GetDateTime("Ins2DOB");
                        DateIns2DOB.Value = DateTimeValue;
                        TextIns2Age.Text = TextForm.SetInteger(PersonAge.CalcAgeLast(DateTimeValue));
                        CheckIns2DOB.Checked = true;
                    }
                    else
                    {
                        AgeValue = DataIn.GetInt32("Ins2Age");
                        DateIns2DOB.Value = PersonAge.CalcDateOfBirth(AgeValue);
                        TextIns2Age.Text = TextForm.SetInteger(AgeValue);
                        CheckIns2DOB.Checked = false;
                    }
                    ResolveIns2DOB();
                    if (DataIn.GetInt32("Ins2Sex") == 0)
                    {
                        RadioIns2SexMale.Checked = true;
                    }
                    else
                    {
                        RadioIns2SexFemale.Checked = true;
                    }
                }
            }
            // owner/annuitant
            this.SetTheType(DataIn.GetInt32("Type"));
            // SetTheType runs first, so PanelTax.Enabled reflects the loaded type before the tax
            // code is applied.
            if (PanelTax.Enabled)
            {
                SetTheTax(DataIn.GetString("TaxCode"));
            }
            // stretch rmd
            ResolveCanStretchRMD();
            // ResolveCanStretchRMD decides whether the check box can be set, and
            // ResolveHasStretchRMD then enables the detail panel from the loaded value.
            if (CheckStretchRMD.Enabled)
            {
                CheckStretchRMD.Checked = DataIn.GetBoolean("HasStretchRMD");
            }
            ResolveHasStretchRMD();
            if (PanelStretchRMD.Enabled)
            {
                TextDeceasedName.Text = DataIn.GetString("DeceasedName");
                if (DataIn.TestValue("DeceasedDOB"))
                {
                    DateDeceasedDOB.Value = DataIn.GetDateTime("DeceasedDOB");
                    // NullValue is cleared only when a date is stored, so a missing date leaves
                    // the picker unchanged.
                    DateDeceasedDOB.NullValue = false;
                }
                if (DataIn.TestValue("DeceasedDOD"))
                {
                    DateDeceasedDOD.Value = DataIn.GetDateTime("DeceasedDOD");
                    DateDeceasedDOD.NullValue = false;
                }
            }
            // width/percent
            decimal DeclaredValue = decimal.Zero;
            // One indexed percent is kept for each packet in ListIndexed.
            n = ListIndexed.Count;
            decimal[] IndexedValue = new decimal[n];
            // With a single Percent key, that value is the declared share and only the first
            // indexed packet gets the remainder; for example, Percent 40 gives IndexedValue[0] =
            // 60, and any other indexed entries stay 0.
            if (DataIn.TestValue("Percent"))
            {
                DeclaredValue = DataIn.GetDecimal("Percent");
                if (n > 0)
                {
                    IndexedValue[0] = 100m - DeclaredValue;
                }
            }
            else
            {
                DeclaredValue = DataIn.GetDecimal("PercDeclared");
                i = 0;
                while (i < n)
                {
                    // PercIndexed may be stored as one array or as separate keys PercIndexed0,
                    // PercIndexed1 and so on, and TestArray picks the layout.
                    if (DataIn.TestArray("PercIndexed"))
                    {
                        IndexedValue[i] = DataIn.GetDecimal("PercIndexed", i);
                    }
                    else
                    {
                        IndexedValue[i] = DataIn.GetDecimal("PercIndexed" + i.ToString());
                    }
                    i += 1;
                }
            }
            // When NoDR is set, the declared percent is not written to DataDeclared.
            if (!NoDR)
            {
                DataDeclared["Percent"] = DeclaredValue;
            }
            i = 0;
            while (i < n)
            {
                packet = (Packet)ListIndexed[i];
                packet["Percent"] = IndexedValue[i];
                i += 1;
            }
            // Runs after every indexed packet has its percent, so the total includes all of them.
            this.ResolveTotal();
            // premium
            TextPremSingle.Text = TextForm.SetDollar(Math.Max(decimal.Zero, DataIn.GetDecimal("Premium")), 2);
            // modal
            for (i = 0; i < this.MP.Length; i++)
                this.MP[i] = decimal.Zero;
            if (PanelPremFlexible.Enabled)
            {
                // Loads MP from AgeStart up to AgeExpire, or up to AgeStart + YearsPrem when that
                // is smaller and YearsPrem is positive; for example, AgeStart 60, YearsPrem 10 and
                // AgeExpire 100 load indices 60 through 69.
                n = this.AgeExpire;
                if (this.YearsPrem > 0)
                {
                    n = Math.Min(n, this.AgeStart + this.YearsPrem);
                }
                i = this.AgeStart;
                while (i < n)
                {
                    this.MP[i] = DataIn.GetDecimal("MP", i);
                    i += 1;
                }
                ShowArrayMP();
                // premium mode
                DropFind(DropPremMode, DataIn.GetInt32("ModePrem"));
            }
            // withdrawal
            SetupWithdrawal();
            // SetupWithdrawal runs before this check, so PanelWithdrawal.Enabled reflects the
            // current setup.
            if (PanelWithdrawal.Enabled)
            {
                DropFind(DropWithType, DataIn.GetString("WithType"));
                // The withdrawal type is selected before ResolveWithType, so the resolve sees the
                // loaded type.
                ResolveWithType();
                i = this.AgeStart;
                // Every index from AgeStart to AgeExpire - 1 is read. Unlike MP, this loop does
                // not clear entries outside that range.
                while (i < this.AgeExpire)
                {
                    this.MW[i] = DataIn.GetDecimal("MW", i);
                    i += 1;
                }
                ShowArrayMW();
                DropFind(DropWithMode, DataIn.GetInt32("ModeWith"));
                if (PanelFee.Enabled)
                {
                    CheckHasFeeRate.Checked = DataIn.GetBoolean("HasFeeRate");
                    ResolveFeeRate();
                    if (PanelFeeRate.Enabled)
                    {
                        // The fee rate is clamped between zero and GetFeeRateGuar(); for example,
                        // a stored 3 with a ceiling of 2 shows 2.
                        decimal valueFloor = decimal.Zero;
                        decimal valueCeiling = GetFeeRateGuar();
                        decimal valueTest = Math.Max(valueFloor, Math.Min(valueCeiling, DataIn.GetDecimal("FeeRate")));
                        TextFeeRate.Text = Library.TextForm.SetPercent(valueTest, 2);
                    }
                }
            }
            // income
            this.IncomeSetup();
            // An explicit IncomeMode wins. Otherwise a rider number or code, or a LIBROption
            // array, gives 1; an AnnOption array gives 2; and none of these leaves 0. The order of
            // the checks makes rider data take priority over annuity options.
            int index = 0;
            if (DataIn.TestValue("IncomeMode"))
            {
                index = DataIn.GetInt32("IncomeMode");
            }
            else if (DataIn.GetInt32("LIBR") > 0 || DataIn.GetString("LIBRCode").Length > 0)
            {
                index = 1;
            }
            else if (DataIn.TestArray("LIBROption"))
            {
                index = 1;
            }
            else if (DataIn.TestArray("AnnOption"))
            {
                index = 2;
            }
            // The mode is set before ResolveIncRider and ResolveIncAnn, which are followed by the
            // checks of PanelRider and PanelAnn below.
            SetIncomeMode(index);
            ResolveIncRider();
            ResolveIncAnn();
            // rider
            if (PanelRider.Enabled)
            {
                // A positive LIBR is one-based, so LIBR 3 selects item 2. A zero or negative value
                // falls back to LIBRCode, and then to the first item.
                index = DataIn.GetInt32("LIBR");
                if (index > 0)
                {
                    RiderItemFind(index - 1);
                }
                else
                {
                    s = DataIn.GetString("LIBRCode");
                    if (s.Length > 0)
                    {
                        RiderItemFind(s);
                    }
                    else
                    {
                        DropRiderItem.SelectedIndex = 0;
                    }
                }
                if (CheckRiderNow.Enabled)
                {
                    CheckRiderNow.Checked = DataIn.GetBoolean("LIBRNow");
                }
                RiderAgeFind(DataIn.GetInt32("LIBRAge"));
                // All rider radio buttons are cleared first, then only the first LIBROption entry
                // selects one by its name tag.
                ArrayList rider_options = RiderControl();
                foreach (RadioButton radio in rider_options)
                    radio.Checked = false;
                if (DataIn.TestArray("LIBROption"))
                {
                    RadioNameTagSet(rider_options, DataIn.GetString("LIBROption", 0));
                }
                if (GroupRiderSpouse.Enabled)
                {
                    // The spouse's DOB or age is loaded by the same date-or-age rule, only while
                    // GroupRiderSpouse is enabled.
                    if (DataIn.TestValue("LIBRSpouseDOB"))
                    {
                        DateTimeValue = DataIn.GetDateTime("LIBRSpouseDOB");
                        DateSpouseDOB.Value = DateTimeValue;
                        TextSpouseAge.Text = TextForm.SetInteger(PersonAge.CalcAgeLast(DateTimeValue));
                        CheckSpouseDOB.Checked = true;
                    }
                    else
                    {
                        AgeValue = DataIn.GetInt32("LIBRSpouseAge");
                        DateSpouseDOB.Value = PersonAge.CalcDateOfBirth(AgeValue);
                        TextSpouseAge.Text = TextForm.SetInteger(AgeValue);
                        CheckSpouseDOB.Checked = false;
                    }
                    ResolveSpouseDOB();
                }
                if (GroupRiderLife.Enabled)
                {
                    // The life insured's name, and its DOB or age, load only while GroupRiderLife
                    // is enabled.
                    TextLifeName.Text = DataIn.GetString("LIBRInsuredName");
                    if (DataIn.TestValue("LIBRInsuredDOB"))
                    {
                        DateTimeValue = DataIn.GetDateTime("LIBRInsuredDOB");
                        DateLifeDOB.Value = DateTimeValue;
                        TextLifeAge.Text = TextForm.SetInteger(PersonAge.CalcAgeLast(DateTimeValue));
                        CheckLifeDOB.Checked = true;
                    }
                    else
                    {
                        AgeValue = DataIn.GetInt32("LIBRInsuredAge");
                        DateLifeDOB.Value = PersonAge.CalcDateOfBirth(AgeValue);
                        TextLifeAge.Text = TextForm.SetInteger(AgeValue);
                        CheckLifeDOB.Checked = false;
                    }
                    ResolveLifeDOB();
                }
            }
            // income
            if (PanelAnn.Enabled)
            {
                // The annuity age is found before the options are read; all option boxes are then
                // cleared and each name in the AnnOption array checks its box, so several may end
                // up checked.
                AnnAgeFind(DataIn.GetInt32("ClientAnnAge"));
                ArrayList ann_options = AnnControl();
                foreach (CheckBox check in ann_options)
                    check.Checked = false;
                if (DataIn.TestArray("AnnOption"))
                {
                    n = DataIn.SizeArray("AnnOption");
                    for (i = 0; i < n; i++)
                    {
                        CheckNameTagSet(ann_options, DataIn.GetString("AnnOption", i));
                    }
                }
                if (GroupAnnPeriod.Enabled)
                {
                    // The period is read only while GroupAnnPeriod is enabled, which may depend on
                    // the options just checked.
                    AnnPeriodFind(DataIn.GetInt32("AnnPeriod"));
                }
                if (GroupAnnJoint.Enabled)
                {
                    if (DataIn.TestValue("JointDOB"))
                    {
                        DateTimeValue = DataIn.GetDateTime("JointDOB");
                        DateJointDOB.Value = DateTimeValue;
                        TextJointAge.Text = TextForm.SetInteger(PersonAge.CalcAgeLast(DateTimeValue));
                        // ResolveJointAge runs after the age text is set and before the DOB check
                        // box changes, in both branches.
                        ResolveJointAge();
                        CheckJointDOB.Checked = true;
                    }
                    else
                    {
                        AgeValue = DataIn.GetInt32("JointAge");
                        DateJointDOB.Value = PersonAge.CalcDateOfBirth(AgeValue);
                        TextJointAge.Text = TextForm.SetInteger(AgeValue);
                        ResolveJointAge();
                        CheckJointDOB.Checked = false;
                    }
                    ResolveJointDOB();
                    if (DataIn.GetInt32("JointSex") == 0)
                    {
                        RadioJointSexMale.Checked = true;
                    }
                    else
                    {
                        RadioJointSexFemale.Checked = true;
                    }
                    // The spouse flag is read last, after the joint sex, and only inside the
                    // enabled joint group.
                    CheckJointSpouse.Checked = DataIn.GetBoolean("JointIsSpouse");
                }
            }
        }
    }
}

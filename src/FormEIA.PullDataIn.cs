/*
 * Copies the form's input controls into the DataIn packet, checking values along the way, and then
 * builds short summary texts from that packet. PullDataIn first resets DataIn and stores run and
 * date details. It then adds owner and insured data only when their tab pages are present,
 * followed by strategy percentages, premiums, withdrawals, rider and annuitization choices. A
 * failed check throws Validation with a message from the string table and the control to focus.
 * ConstructTextDescription reads only from DataIn, so it must run after the pull has filled it.
 * PushDataOptPrint works the other way, setting print checkboxes from DataOptPrint.
 */
namespace FormEIA
{
  #region Using Directives

  using System;
  using System.Collections;
  using System.Text;
  using System.Windows.Forms;

  using Library;

  #endregion Using Directives

  public partial class FormEIA : ProdForm
  {
    /// <summary>
    /// With mute set, the range checks on percentages, premiums, withdrawals, fee, rider and joint
    /// ages do not throw, and the values are stored as entered. The deceased-detail checks and the
    /// empty annuity-option check still throw whatever mute is.
    /// </summary>
    private void PullDataIn(bool mute)
    {
      int i, n, j, k;
      decimal valMin, valMax;

      Library.StringTable lang = GetStringTable();

      // Each pull starts from Reset. Keys such as OwnerDOB or FeeRate are written only when their
      // checkbox or panel is on, so later readers should test for a key rather than assume it is
      // there.
      DataIn.Reset();

      DataIn["Version"] = VNum;
      DataIn.Import(BetaRelease);
      DataIn["HomeOffice"] = IsHomeOffice;
      DataIn["Debug"] = IsDebug;
      DataIn["DateOfProposal"] = DateTime.Today;

      StateItem state = (StateItem)DropPropState.SelectedItem;
      DataIn["PropStateCode"] = state.StateCode;
      DataIn["PropStateName"] = state.StateName;

      DataIn["AgeStart"] = AgeStart;
      DataIn["AgeStop"] = AgeStop;
      DataIn["AgeExpire"] = AgeExpire;
      DataIn["SolutionIn"] = solution_in;

      DataIn["HasFireLight"] = CheckFireLight.Checked;

      // Owner and second-owner keys are written only when PageOwner is one of the tabs; without
      // that page even HasOwner is absent.
      if (TabMain.TabPages.Contains(PageOwner))
      {
        bool hasOwner = CheckHasOwner.Checked;
        DataIn["HasOwner"] = hasOwner;
        if (hasOwner)
        {
          string first = TextOwnerNameFirst.Text.Trim();
          string middle = TextOwnerNameMiddle.Text.Trim();
          string last = TextOwnerNameLast.Text.Trim();
          // The parts are trimmed before the full and reversed forms are composed, so stray spaces
          // in the text boxes do not reach the names.
          string full = PersonName.NameFull(first, middle, last);
          string reverse = PersonName.NameFullReverse(first, middle, last);

          DataIn["OwnerNameFirst"] = first;
          DataIn["OwnerNameMiddle"] = middle;
          DataIn["OwnerNameLast"] = last;
          DataIn["OwnerName"] = full;
          DataIn["OwnerNameReverse"] = reverse;

          DataIn["OwnerAddress"] = TextOwnerAddress.Text.Trim();
          DataIn["OwnerCity"] = TextOwnerCity.Text.Trim();

          StateItem ownerState = (StateItem)DropOwnerState.SelectedItem;
          DataIn["OwnerStateCode"] = ownerState.StateCode;
          DataIn["OwnerStateName"] = ownerState.StateName;

          DataIn["OwnerZip"] = TextOwnerZip.Text.Trim();
          // The birth date is stored only when its checkbox is on, while the age is always stored
          // from the text box. Sex is stored as 0 for male and 1 for anything else.
          if (CheckOwnerDOB.Checked) DataIn["OwnerDOB"] = DateOwnerDOB.Value;
          DataIn["OwnerAge"] = TextForm.GetInt32(TextOwnerAge.Text);
          if (RadioOwnerSexMale.Checked) DataIn["OwnerSex"] = 0;
          else DataIn["OwnerSex"] = 1;
        }
        bool hasOwn2 = CheckHasOwn2.Checked;
        DataIn["HasOwn2"] = hasOwn2;
        if (hasOwn2)
        {
          string first = TextOwn2NameFirst.Text.Trim();
          string middle = TextOwn2NameMiddle.Text.Trim();
          string last = TextOwn2NameLast.Text.Trim();
          string full = PersonName.NameFull(first, middle, last);
          string reverse = PersonName.NameFullReverse(first, middle, last);

          DataIn["Own2NameFirst"] = first;
          DataIn["Own2NameMiddle"] = middle;
          DataIn["Own2NameLast"] = last;
          DataIn["Own2Name"] = full;
          DataIn["Own2NameReverse"] = reverse;

          if (CheckOwn2DOB.Checked) DataIn["Own2DOB"] = DateOwn2DOB.Value;
          DataIn["Own2Age"] = TextForm.GetInt32(TextOwn2Age.Text);
          if (RadioOwn2SexMale.Checked) DataIn["Own2Sex"] = 0;
          else DataIn["Own2Sex"] = 1;
        }
      }

      if (TabMain.TabPages.Contains(PageInsured))
      {
        bool hasIns2 = CheckHasIns2.Checked;
        DataIn["HasIns2"] = hasIns2;
        if (hasIns2)
        {
          string first = TextIns2NameFirst.Text.Trim();
          string middle = TextIns2NameMiddle.Text.Trim();
          string last = TextIns2NameLast.Text.Trim();
          string full = PersonName.NameFull(first, middle, last);
          string reverse = PersonName.NameFullReverse(first, middle, last);

          DataIn["Ins2NameFirst"] = first;
          DataIn["Ins2NameMiddle"] = middle;
          DataIn["Ins2NameLast"] = last;
          DataIn["Ins2Name"] = full;
          DataIn["Ins2NameReverse"] = reverse;

          if (CheckIns2DOB.Checked) DataIn["Ins2DOB"] = DateIns2DOB.Value;
          DataIn["Ins2Age"] = TextForm.GetInt32(TextIns2Age.Text);
          if (RadioIns2SexMale.Checked) DataIn["Ins2Sex"] = 0;
          else DataIn["Ins2Sex"] = 1;
        }
      }

      // itype selects the IndexerType entry used to build every later profile key, such as
      // "Outlay(<type>).MaxStrategy". All the limits below therefore depend on it.
      int itype = GetTheType();
      DataIn["Type"] = itype;

      if (PanelTax.Enabled)
      {
        Packet tax;
        // With nothing selected, a new empty Packet stands in, so the two GetString lookups still
        // run.
        if (DropTax.SelectedItem != null) tax = (Packet)((ProfileItem)DropTax.SelectedItem).ItemData;
        else tax = new Packet();
        DataIn["TaxName"] = tax.GetString("Name");
        DataIn["TaxCode"] = tax.GetString("Code");
      }

      DataIn["HasStretchRMD"] = CheckStretchRMD.Checked;
      if (PanelStretchRMD.Enabled)
      {
        // Stretch RMD needs the client birth date in DataPerson. The deceased's date of death must
        // be set and not earlier than the deceased's birth date, the client's birth date or the
        // fixed cutoff in the code, checked in that order.
        if (DataPerson.TestValue("ClientDOB"))
        {
          DateTime clientDOB = DataPerson.GetDateTime("ClientDOB");

          if (TextDeceasedName.Text.Trim().Length == 0) throw new Validation(lang["ValidDeceasedName"], TextDeceasedName);
          DataIn["DeceasedName"] = TextDeceasedName.Text.Trim();

          if (DateDeceasedDOB.NullValue) throw new Validation(lang["ValidDeceasedDOB"], DateDeceasedDOB);
          DataIn["DeceasedDOB"] = DateDeceasedDOB.Value;

          if (DateDeceasedDOD.NullValue) throw new Validation(lang["ValidDeceasedDOD"], DateDeceasedDOD);
          if (DateDeceasedDOD.Value < DateDeceasedDOB.Value) throw new Validation(lang["ValidDeceasedDODSelf"], DateDeceasedDOD);
          if (DateDeceasedDOD.Value < clientDOB) throw new Validation(lang["ValidDeceasedDODClient"], DateDeceasedDOD);
          if (DateDeceasedDOD.Value < new DateTime(2020, 01, 01)) throw new Validation(lang["ValidDeceasedDODSecure"], DateDeceasedDOD);
          DataIn["DeceasedDOD"] = DateDeceasedDOD.Value;
        }
        else
        {
          throw new Validation(lang["ValidStretchDOB"], CheckStretchRMD);
        }
      }

      // countDeclared counts a used declared strategy and countIndexed counts used indexed
      // strategies. total must be exactly 100, for example 40 declared plus 35 and 25 indexed.
      int countDeclared = 0;
      int countIndexed = 0;
      decimal total = 0;

      decimal declared = DataDeclared.GetDecimal("Percent");
      // A declared strategy with 0 percent is left out of countDeclared but still adds 0 to total.
      if (declared > 0) countDeclared++;
      total = total + declared;

      n = ListIndexed.Count;
      decimal[] indexed = new decimal[n];
      for (i = 0; i < n; i++)
      {
        Packet strategy = (Packet)ListIndexed[i];
        indexed[i] = strategy.GetDecimal("Percent");
        if (indexed[i] > 0) countIndexed++;
        total = total + indexed[i];
      }

      // An unmuted total other than exactly 100 throws. For example, 40 declared plus 35 and 20
      // indexed gives 95.
      if (total != 100 && !mute)
      {
        string fmtX = lang["ValidPercent"];

        throw new Validation(fmtX, GridStrategy);
      }

      string keyMaxPercentDR = "Outlay(" + IndexerType[itype] + ").MaxPercentDR";
      // The declared-percent ceiling is enforced only when the profile key both exists and holds
      // data. With a maximum of 50, a declared 60 throws, and $Max is filled with the formatted
      // ceiling.
      if (Profile.Exists(keyMaxPercentDR) && Profile.GetData(keyMaxPercentDR) != null)
      {
        decimal maxPercentDR = Profile.GetDecimal(keyMaxPercentDR);
        if (declared > maxPercentDR && !mute)
        {
          string fmtX = lang["ValidMaxPercentDR"];
          fmtX = fmtX.Replace("$Max", TextForm.SetPercent(maxPercentDR, 0));

          throw new Validation(fmtX, GridStrategy);
        }
      }

      // A MaxStrategy of 0 means no limit. Only indexed strategies with a positive percent are
      // counted; the declared strategy is not.
      int maxStrategy = Profile.GetInt32("Outlay(" + IndexerType[itype] + ").MaxStrategy");
      if (maxStrategy > 0 && countIndexed > maxStrategy && !mute)
      {
        string fmtX = lang["ValidMaxStrategy"];
        fmtX = fmtX.Replace("$Max", maxStrategy.ToString());

        throw new Validation(fmtX, GridStrategy);
      }

      // Each indexed percent is stored twice: as a named key (PercIndexed0, PercIndexed1, …) and
      // as an element of the PercIndexed array. ConstructTextDescription reads the array form
      // through SizeArray.
      DataIn["PercDeclared"] = declared;
      for (i = 0; i < n; i++)
      {
        DataIn["PercIndexed" + i.ToString()] = indexed[i];
        DataIn["PercIndexed", i] = indexed[i];
      }

      // The strategy packets themselves are stored so that the description step can read their
      // Percent and StrategyTag.
      DataIn["StratDeclared"] = DataDeclared;
      for (i = 0; i < n; i++)
      {
        DataIn["StratIndexed", i] = ListIndexed[i];
      }

      valMin = Profile.GetDecimal("Outlay(" + IndexerType[itype] + ").PremSingleMin");
      valMax = Profile.GetDecimal("Outlay(" + IndexerType[itype] + ").PremSingleMax");
      // A zero maximum from the profile means none is configured, and 1,000,000 is used instead.
      if (valMax == 0) valMax = 1000000;
      // Age-specific maxima PremSingleMax_1 through PremSingleMax_<AgeStart> are scanned in order,
      // and the last one present wins. With AgeStart 3 and keys _1 and _3 defined, the _3 value
      // applies.
      for (i = 0; i < AgeStart; i++)
      {
        string key = "Outlay(" + IndexerType[itype] + ").PremSingleMax_" + (i + 1).ToString();
        if (Profile.Exists(key) && Profile.GetData(key) != null) valMax = Profile.GetDecimal(key);
      }

      // In income mode 1, the rider bounds replace the single-premium bounds, but only for keys
      // that hold data. The rider's age-specific maxima follow the same last-present-wins scan.
      if (GetIncomeMode() == 1)
      {
        string keyMin = "Outlay(" + IndexerType[itype] + ").RiderSingleMin";
        if (Profile.GetData(keyMin) != null) valMin = Profile.GetDecimal(keyMin);
        string keyMax = "Outlay(" + IndexerType[itype] + ").RiderSingleMax";
        if (Profile.GetData(keyMax) != null) valMax = Profile.GetDecimal(keyMax);
        for (i = 0; i < AgeStart; i++)
        {
          string key = "Outlay(" + IndexerType[itype] + ").RiderSingleMax_" + (i + 1).ToString();
          if (Profile.Exists(key) && Profile.GetData(key) != null) valMax = Profile.GetDecimal(key);
        }
      }

      decimal prem = TextForm.GetDecimal(TextPremSingle.Text);
      // The home office skips the premium range check. Otherwise a premium is checked when the
      // profile requires one or when any amount was entered, so 0 passes if the premium is not
      // required.
      if (!IsHomeOffice)
      {
        bool premRequired = Profile.GetBoolean("Outlay(" + IndexerType[itype] + ").PremSingleRequired");
        if (premRequired || prem > 0)
        {
          if (prem < valMin || prem > valMax)
          {
            if (!mute)
            {
              string fmtX = lang["ValidPremium"];
              fmtX = fmtX.Replace("$Min", TextForm.SetDollar(valMin, 2));
              fmtX = fmtX.Replace("$Max", TextForm.SetDollar(valMax, 2));

              throw new Validation(fmtX, TextPremSingle);
            }
          }
        }
      }
      DataIn["Premium"] = prem;
      // The mode and every MP slot default to 0, so DataIn has zeroed payments even when the
      // flexible panel is disabled.
      DataIn["ModePrem"] = 0;

      for (i = 0; i < MP.Length; i++) DataIn["MP", i] = 0;

      if (PanelPremFlexible.Enabled)
      {
        k = 0;
        if (DropPremMode.SelectedItem != null) k = (int)((ProfileItem)DropPremMode.SelectedItem).ItemData;
        DataIn["ModePrem"] = k;
        // The flexible minimum is divided by the mode's frequency, while the maximum is not. If
        // ModeFreq[k] were 12, a profile minimum of 1200 would become 100 per payment.
        valMin = Profile.GetDecimal("Outlay(" + IndexerType[itype] + ").PremFlexMin") / ModeFreq[k];
        valMax = Profile.GetDecimal("Outlay(" + IndexerType[itype] + ").PremFlexMax");
        if (valMax == 0) valMax = 1000000;
        for (i = 0; i < AgeStart; i++)
        {
          string key = "Outlay(" + IndexerType[itype] + ").PremFlexMax_" + (i + 1).ToString();
          if (Profile.Exists(key) && Profile.GetData(key) != null) valMax = Profile.GetDecimal(key);
        }

        n = AgeExpire;
        // Payment years run from AgeStart up to AgeExpire, or fewer when YearsPrem is set. With
        // AgeStart 60, YearsPrem 10 and AgeExpire 100, ages 60 to 69 are checked and stored, and
        // later slots stay 0.
        if (YearsPrem > 0) n = System.Math.Min(n, AgeStart + YearsPrem);
        for (i = AgeStart; i < n; i++)
        {
          // Only positive payments are range-checked, and not for the home office. Zero entries
          // pass and are still stored.
          if (!IsHomeOffice && MP[i] > 0)
          {
            if (MP[i] < valMin || MP[i] > valMax)
            {
              if (!mute)
              {
                string fmtX = lang["ValidMP"];
                fmtX = fmtX.Replace("$Min", TextForm.SetDollar(valMin, 2));
                fmtX = fmtX.Replace("$Max", TextForm.SetDollar(valMax, 2));

                throw new Validation(fmtX, TextPremFlexible);
              }
            }
          }
          DataIn["MP", i] = MP[i];
        }
      }

      // At least one opening payment is needed: either a single premium or a flexible payment at
      // AgeStart. The test reads the MP field, not DataIn.
      if (MP[AgeStart] == 0 && prem == 0 && !mute)
      {
        string fmtX = lang["ValidInitial"];

        throw new Validation(fmtX, TextPremSingle);
      }

      if (PanelWithdrawal.Enabled)
      {
        string withType = MyConvert.ToString(DropPull(DropWithType));
        DataIn["WithType"] = withType;

        k = 0;
        if (DropWithMode.SelectedItem != null) k = (int)((ProfileItem)DropWithMode.SelectedItem).ItemData;
        DataIn["ModeWith"] = k;

        // yearMax is the largest WithAfterYear among strategies with a positive percent, and RMD
        // withdrawals are exempt. With yearMax 2 and AgeStart 60, any nonzero withdrawal at age 60
        // or 61 throws, even for the home office.
        int yearMax = 0;
        n = ListIndexed.Count;
        for (i = 0; i < n; i++)
        {
          Packet strategy = (Packet)ListIndexed[i];
          if (strategy.GetDecimal("Percent") > 0)
          {
            yearMax = System.Math.Max(yearMax, strategy.GetInt32("WithAfterYear"));
          }
        }
        if (string.Compare(withType, "RMD", true) == 0) yearMax = 0;

        if (yearMax > 0)
        {
          for (i = AgeStart; i < AgeExpire; i++)
          {
            if (MW[i] != 0 && i - AgeStart < yearMax && !mute)
            {
              string fmtX = lang["ValidMWStrategyYear"];
              fmtX = fmtX.Replace("$Year", TextForm.SetInteger(yearMax));

              throw new Validation(fmtX, PushViewWith);
            }
          }
        }

        // The bounds depend on the type. Amount uses the profile, with a maximum of 100,000,000
        // when none is set, and Rate uses 1 to 100. Any other type keeps 0 and 0, so only zero or
        // negative entries pass its range check.
        valMin = 0;
        valMax = 0;
        if (string.Compare(withType, "Amount", true) == 0)
        {
          valMin = Profile.GetDecimal("Outlay(" + IndexerType[itype] + ").WithMin");
          valMax = Profile.GetDecimal("Outlay(" + IndexerType[itype] + ").WithMax");
          if (valMax == 0) valMax = 100000000;
        }
        if (string.Compare(withType, "Rate", true) == 0)
        {
          valMin = 1;
          valMax = 100;
        }

        // This is the product-level waiting period from the profile. Unlike the strategy check
        // above, it is skipped for the home office.
        yearMax = Profile.GetInt32("Outlay(" + IndexerType[itype] + ").WithAfterYear");
        if (string.Compare(withType, "RMD", true) == 0) yearMax = 0;
        for (i = AgeStart; i < AgeExpire; i++)
        {
          if (!IsHomeOffice)
          {
            if (MW[i] != 0 && i - AgeStart < yearMax && !mute)
            {
              string fmtX = lang["ValidMWYear"];
              fmtX = fmtX.Replace("$Year", TextForm.SetInteger(yearMax));

              throw new Validation(fmtX, PushViewWith);
            }

            // Negative entries skip the range check. The description step prints the withdrawal
            // type name, rather than a number, for them.
            if (MW[i] > 0)
            {
              if (MW[i] < valMin || MW[i] > valMax)
              {
                if (!mute)
                {
                  string fmtX = lang["ValidMW"];
                  if (string.Compare(withType, "Amount", true) == 0)
                  {
                    fmtX = fmtX.Replace("$Min", TextForm.SetDollar(valMin, 0));
                    fmtX = fmtX.Replace("$Max", TextForm.SetDollar(valMax, 0));
                  }
                  if (string.Compare(withType, "Rate", true) == 0)
                  {
                    fmtX = fmtX.Replace("$Min", TextForm.SetPercent(valMin, 2));
                    fmtX = fmtX.Replace("$Max", TextForm.SetPercent(valMax, 2));
                  }

                  throw new Validation(fmtX, DropWithType);
                }
              }
            }
          }

          // Every age from AgeStart to AgeExpire − 1 is stored, whether or not a check ran for it.
          DataIn["MW", i] = MW[i];
        }

        if (PanelFee.Enabled)
        {
          DataIn["HasFeeRate"] = CheckHasFeeRate.Checked;

          if (PanelFeeRate.Enabled)
          {
            decimal feeRate = TextForm.GetDecimal(TextFeeRate.Text);
            valMin = 0;
            valMax = GetFeeRateGuar();
            // A fee rate of zero is rejected, as is any rate above the guaranteed rate from
            // GetFeeRateGuar.
            if (feeRate == 0 || feeRate > valMax)
            {
              if (!mute)
              {
                string fmtX = lang["ValidFeeRate"];
                fmtX = fmtX.Replace("$Max", TextForm.SetPercent(valMax, 2));

                throw new Validation(fmtX, TextFeeRate);
              }
            }
            DataIn["FeeRate"] = feeRate;
          }
        }
      }

      DataIn["IncomeMode"] = GetIncomeMode();

      if (PanelRider.Enabled && DropRiderItem.SelectedIndex != -1)
      {
        // ListRider is indexed in step with the DropRiderItem list, so the selected index picks
        // the matching rider packet.
        Packet rider = (Packet)ListRider[DropRiderItem.SelectedIndex];

        DataIn["LIBRName"] = ((ProfileItem)DropRiderItem.SelectedItem).ItemName;
        DataIn["LIBRCode"] = ((ProfileItem)DropRiderItem.SelectedItem).ItemData;

        bool riderNow = false;
        int riderAge = 0;
        if (CheckRiderNow.Checked)
        {
          riderNow = true;
          riderAge = AgeStart;
        }
        else
        {
          // Without a selected age, the rider starts one year before the rider's AgeTo. For
          // example, AgeTo 86 gives 85.
          if (DropRiderAge.SelectedItem == null) riderAge = rider.GetInt32("AgeTo") - 1;
          else riderAge = (int)DropRiderAge.SelectedItem;
        }
        DataIn["LIBRNow"] = riderNow;
        DataIn["LIBRAge"] = riderAge;

        DataIn["LIBRMode"] = 0;

        ArrayList riderOptions = RiderControl();
        string riderOption = RadioNameTagGet(riderOptions);
        // With no radio option chosen, HasFree overrides HasInsured because it is tested second.
        // If neither flag is set, the option stays empty.
        if (riderOption.Length == 0)
        {
          if (rider.GetBoolean("HasInsured")) riderOption = "DeathBenefit";
          if (rider.GetBoolean("HasFree")) riderOption = "FreeWithdrawal";
        }
        DataIn["LIBROption", 0] = riderOption;
        DataIn["LIBROption"] = riderOption;

        if (GroupRiderSpouse.Enabled)
        {
          if (CheckSpouseDOB.Checked) DataIn["LIBRSpouseDOB"] = DateSpouseDOB.Value;
          DataIn["LIBRSpouseAge"] = TextForm.GetInt32(TextSpouseAge.Text);

          int yearSpan = 25;
          // Spouse and client ages may differ by at most 25 years. AgeStart 70 with a spouse aged
          // 40 throws, pointing at the DOB picker when it is in use and at the age box otherwise.
          if (Math.Abs(DataIn.GetInt32("AgeStart") - DataIn.GetInt32("LIBRSpouseAge")) > yearSpan && !mute)
          {
            Control control = (CheckSpouseDOB.Checked) ? DateSpouseDOB : (Control)TextSpouseAge;
            string fmtX = lang["ValidRiderAgeSpan"];

            fmtX = fmtX.Replace("$Span", TextForm.SetInteger(yearSpan));
            throw new Validation(fmtX, control);
          }

          // The spouse's age is moved forward to the rider start. Spouse 58, AgeStart 60 and rider
          // age 65 give 63. The younger of 65 and 63 must be at least 55, so this case passes.
          int spouseAgeInc = DataIn.GetInt32("LIBRSpouseAge") + (DataIn.GetInt32("LIBRAge") - DataIn.GetInt32("AgeStart"));
          DataIn["LIBRSpouseAgeInc"] = spouseAgeInc;

          int ageYounger = System.Math.Min(riderAge, spouseAgeInc);
          int ageMinimum = 55;
          if (ageYounger < ageMinimum && !mute)
          {
            string fmtX = lang["ValidRiderAgeMinimum"];
            fmtX = fmtX.Replace("$Min", TextForm.SetInteger(ageMinimum));

            throw new Validation(fmtX, DropRiderYear);
          }
        }

        if (GroupRiderLife.Enabled)
        {
          DataIn["LIBRInsuredName"] = TextLifeName.Text.Trim();
          if (DataIn.GetString("LIBRInsuredName").Length == 0 && !mute) throw new Validation(lang["ValidLifeName"], TextLifeName);

          if (CheckLifeDOB.Checked) DataIn["LIBRInsuredDOB"] = DateLifeDOB.Value;
          DataIn["LIBRInsuredAge"] = TextForm.GetInt32(TextLifeAge.Text);

          // The older of the client's age from DataPerson and the insured's age must lie within
          // the rider's InsuredMin to InsuredMax.
          int ageLife = Math.Max(DataPerson.GetInt32("ClientAge"), DataIn.GetInt32("LIBRInsuredAge"));
          int ageMin = rider.GetInt32("InsuredMin");
          int ageMax = rider.GetInt32("InsuredMax");
          if (ageLife < ageMin || ageLife > ageMax)
          {
            if (!mute)
            {
              string fmtX = lang["ValidLifeAge"];
              fmtX = fmtX.Replace("$Min", TextForm.SetInteger(ageMin));
              fmtX = fmtX.Replace("$Max", TextForm.SetInteger(ageMax));

              throw new Validation(fmtX, DropRiderItem);
            }
          }
        }
      }

      if (PanelAnn.Enabled)
      {
        int clientAnnAge = 0;
        // With no age selected, annuitization starts at AgeStop. ModePay is then fixed at 3.
        if (DropAnnAge.SelectedItem == null) clientAnnAge = AgeStop;
        else clientAnnAge = (int)DropAnnAge.SelectedItem;
        DataIn["ClientAnnAge"] = clientAnnAge;

        DataIn["ModePay"] = 3;

        j = 0;
        ArrayList annOptions = AnnControl();
        n = annOptions.Count;
        for (i = 0; i < n; i++)
        {
          CheckBox check = (CheckBox)annOptions[i];
          // The Tag of each checked option is appended to the AnnOption array in control order,
          // and j counts them. Zero checked options throws even when muted.
          if (check.Checked) DataIn["AnnOption", j++] = (string)check.Tag;
        }
        if (j == 0) throw new Validation(lang["ValidAnnOption"], RadioIncAnn);

        if (GroupAnnPeriod.Enabled) DataIn["AnnPeriod"] = (int)DropAnnPeriod.SelectedItem;

        if (GroupAnnJoint.Enabled)
        {
          DataIn["JointName"] = string.Empty;

          if (CheckJointDOB.Checked) DataIn["JointDOB"] = DateJointDOB.Value;
          DataIn["JointAge"] = TextForm.GetInt32(TextJointAge.Text);
          if (RadioJointSexMale.Checked) DataIn["JointSex"] = 0;
          else DataIn["JointSex"] = 1;
          DataIn["JointIsSpouse"] = CheckJointSpouse.Checked;

          // The joint age is moved to the selected annuity year. Age 60 in year 5 gives 64.
          DataIn["JointAnnAge"] = TextForm.GetInt32(TextJointAge.Text) + (int)DropAnnYear.SelectedItem - 1;

          int jointAge = DataIn.GetInt32("JointAnnAge");
          int jointMin = 45;
          int jointMax = 95;
          // For type 1 with a non-spouse joint, the minimum rises to ten years below the client's
          // annuity age. Client 75 gives a minimum of 65.
          if (itype == 1 && !CheckJointSpouse.Checked) jointMin = Math.Max(jointMin, clientAnnAge - 10);

          if (jointAge < jointMin || jointAge > jointMax)
          {
            if (!mute)
            {
              Control control = (TextJointAge.Enabled) ? TextJointAge : (Control)DateJointDOB;
              string fmtX = lang["ValidAnnJointAge"];
              fmtX = fmtX.Replace("$Min", TextForm.SetInteger(jointMin));
              fmtX = fmtX.Replace("$Max", TextForm.SetInteger(jointMax));

              throw new Validation(fmtX, control);
            }
          }
        }
      }

      // This must come last, because it reads back only what the steps above stored in DataIn.
      ConstructTextDescription();
    }

    #region Construct

    /// <summary>
    /// Builds the TextPremium, TextWithdrawal, TextStratCount, TextStratList, TextRider and
    /// TextDescription keys from values already in DataIn.
    /// </summary>
    private void ConstructTextDescription()
    {
      int i, j, k;

      // A WithType missing from this table makes the Hashtable lookup return null. The Length test
      // below then decides whether any name is appended.
      Hashtable withTypes = new Hashtable();
      withTypes.Add("Amount", "Amount");
      withTypes.Add("Rate", "Rate");
      withTypes.Add("Interest", "Interest");
      withTypes.Add("Free", "Free");
      withTypes.Add("RMD", "RMD");

      int ageStart = DataIn.GetInt32("AgeStart");
      int ageExpire = DataIn.GetInt32("AgeExpire");

      // Premium

      string textPremium = string.Empty;
      decimal premium = DataIn.GetDecimal("Premium");
      if (premium > 0) textPremium = textPremium + TextForm.SetDollar(premium, 0);

      // The first flexible payment follows the single premium, with a comma between them when both
      // are present, and ends with the mode label from IndexerMode.
      decimal amount = DataIn.GetDecimal("MP", ageStart);
      if (amount > 0)
      {
        if (textPremium.Length > 0) textPremium += ", ";
        textPremium = textPremium + TextForm.SetDollar(amount, 0) + " " + IndexerMode[DataIn.GetInt32("ModePrem")];
      }

      DataIn["TextPremium"] = textPremium;

      // Withdrawal

      string textWithdrawal = string.Empty;
      decimal withAmount = 0;
      int ageBegin = 0;
      int ageEnd = 0;
      // Only the first run of equal nonzero withdrawals is described. Zero at 60, 1000 from 61 to
      // 65 and 2000 at 66 give ages 61 to 65.
      for (i = ageStart; i < ageExpire; i++)
      {
        amount = DataIn.GetDecimal("MW", i);
        if (amount != 0)
        {
          withAmount = amount;
          ageBegin = i;
          ageEnd = i;
          for (j = i + 1; j < ageExpire; j++)
          {
            amount = DataIn.GetDecimal("MW", j);
            if (amount != withAmount) break;
            else ageEnd++;
          }
          break;
        }
      }
      if (withAmount != 0)
      {
        textWithdrawal += "Withdraw";
        // A negative amount prints the type name. A positive amount is shown as dollars for Amount
        // or as a percent for Rate, and other types add no figure.
        if (withAmount < 0)
        {
          string typeName = MyConvert.ToString(withTypes[DataIn.GetString("WithType")]);
          if (typeName.Length > 0) textWithdrawal = textWithdrawal + " " + typeName;
        }
        else
        {
          switch (DataIn.GetString("WithType"))
          {
            case "Amount":
              textWithdrawal = textWithdrawal + " " + TextForm.SetDollar(withAmount, 0);
              break;
            case "Rate":
              textWithdrawal = textWithdrawal + " " + TextForm.SetPercent(withAmount, 2);
              break;
            default: break;
          }
        }
        textWithdrawal = textWithdrawal + " " + IndexerMode[DataIn.GetInt32("ModeWith")];
        textWithdrawal += " age " + ageBegin.ToString() + " to " + ageEnd.ToString();
      }
      DataIn["TextWithdrawal"] = textWithdrawal;

      // Strategy

      string textStratCount = string.Empty;
      int count = 0;
      if (DataIn.GetDecimal("PercDeclared") > 0) count++;
      k = DataIn.SizeArray("PercIndexed");
      for (i = 0; i < k; i++)
      {
        if (DataIn.GetDecimal("PercIndexed", i) > 0) count++;
      }
      // One used strategy reads "1 Strategy", and any other count, including 0, uses "Strategies".
      if (count == 1)
      {
        textStratCount = textStratCount + count.ToString() + " Strategy";
      }
      else
      {
        textStratCount = textStratCount + count.ToString() + " Strategies";
      }
      DataIn["TextStratCount"] = textStratCount;

      // The list puts the declared strategy first, then indexed strategies with a positive
      // percent, each as percent followed by its tag.
      string textStratList = string.Empty;
      if (DataIn.GetDecimal("PercDeclared") > 0)
      {
        Packet declared = DataIn.GetPacket("StratDeclared");
        decimal percent = declared.GetDecimal("Percent");
        string tag = declared.GetString("StrategyTag");
        if (textStratList.Length > 0) textStratList += ", ";
        textStratList = textStratList + TextForm.SetPercent(percent, 0) + " " + tag;
      }
      k = DataIn.SizeArray("PercIndexed");
      for (i = 0; i < k; i++)
      {
        if (DataIn.GetDecimal("PercIndexed", i) > 0)
        {
          Packet indexed = DataIn.GetPacket("StratIndexed", i);
          decimal percent = indexed.GetDecimal("Percent");
          string tag = indexed.GetString("StrategyTag");
          if (textStratList.Length > 0) textStratList += ", ";
          textStratList = textStratList + TextForm.SetPercent(percent, 0) + " " + tag;
        }
      }
      DataIn["TextStratList"] = textStratList;

      // Rider

      string textRider = string.Empty;
      // LIBRAge is present only when the rider branch of PullDataIn ran, so its absence leaves the
      // rider text empty.
      if (DataIn.TestValue("LIBRAge"))
      {
        textRider += DataIn.GetString("LIBRName");
        textRider = textRider + " age " + DataIn.GetInt32("LIBRAge").ToString();
      }
      DataIn["TextRider"] = textRider;

      // Overall Description

      string textDescription = string.Empty;
      // Premium and strategy texts are always joined. Withdrawal and rider texts are added only
      // when they are not empty.
      textDescription += textPremium;
      textDescription = textDescription + ", " + textStratList;
      if (textWithdrawal.Length > 0) textDescription = textDescription + ", " + textWithdrawal;
      if (textRider.Length > 0) textDescription = textDescription + ", " + textRider;
      DataIn["TextDescription"] = textDescription;
    }

    #endregion Construct

    /// <summary>
    /// Copies the saved print choices into the checkboxes, leaving disabled boxes untouched. Any
    /// nonzero page value checks its box.
    /// </summary>
    private void PushDataOptPrint()
    {
      if (CheckPrintCover.Enabled)
      {
        if (DataOptPrint.GetInt32("PageCover") == 0) CheckPrintCover.Checked = false;
        else CheckPrintCover.Checked = true;
      }
      if (CheckPrintLedger.Enabled)
      {
        if (DataOptPrint.GetInt32("PageLedger") == 0) CheckPrintLedger.Checked = false;
        else CheckPrintLedger.Checked = true;
      }
      if (CheckPrintGraph.Enabled)
      {
        if (DataOptPrint.GetInt32("PageGraph") == 0) CheckPrintGraph.Checked = false;
        else CheckPrintGraph.Checked = true;
      }
      if (CheckPrintIncome.Enabled)
      {
        if (DataOptPrint.GetInt32("PageIncome") == 0) CheckPrintIncome.Checked = false;
        else CheckPrintIncome.Checked = true;
      }
    }
  }
}

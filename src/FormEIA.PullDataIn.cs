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
    /// Gathers every form entry into DataIn and checks it against the product profile, throwing
    /// Validation with the offending control on the first failure. When mute is true most range
    /// checks are skipped but values are still stored. The stretch RMD, annuity option and deceased
    /// checks throw even when muted.
    /// </summary>
    private void PullDataIn(bool mute)
    {
      int i, n, j, k;
      decimal premin, premax;

      Library.StringTable lang = GetStringTable();

      // DataIn is cleared first, so keys from an earlier pull (such as OwnerDOB when the box is
      // now unchecked) never linger.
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

      if (TabMain.TabPages.Contains(PageOwner))
      {
        bool hasOwner = CheckHasOwner.Checked;
        DataIn["HasOwner"] = hasOwner;
        if (hasOwner)
        {
          string n1 = TextOwnerNameFirst.Text.Trim();
          string n2 = TextOwnerNameMiddle.Text.Trim();
          string n3 = TextOwnerNameLast.Text.Trim();
          // Each person's name is stored in three forms: the raw parts, the full name and the
          // reversed full name.
          string nn = PersonName.NameFull(n1, n2, n3);
          string nr = PersonName.NameFullReverse(n1, n2, n3);

          DataIn["OwnerNameFirst"] = n1;
          DataIn["OwnerNameMiddle"] = n2;
          DataIn["OwnerNameLast"] = n3;
          DataIn["OwnerName"] = nn;
          DataIn["OwnerNameReverse"] = nr;

          DataIn["OwnerAddress"] = TextOwnerAddress.Text.Trim();
          DataIn["OwnerCity"] = TextOwnerCity.Text.Trim();

          StateItem s = (StateItem)DropOwnerState.SelectedItem;
          DataIn["OwnerStateCode"] = s.StateCode;
          DataIn["OwnerStateName"] = s.StateName;

          DataIn["OwnerZip"] = TextOwnerZip.Text.Trim();
          // The date of birth is stored only when its box is checked, while the age is always
          // stored. Readers must test for the DOB key before using it.
          if (CheckOwnerDOB.Checked) DataIn["OwnerDOB"] = DateOwnerDOB.Value;
          DataIn["OwnerAge"] = TextForm.GetInt32(TextOwnerAge.Text);
          // Sex is coded 0 for male and 1 for anything else.
          if (RadioOwnerSexMale.Checked) DataIn["OwnerSex"] = 0;
          else DataIn["OwnerSex"] = 1;
        }
        bool hasOwn2 = CheckHasOwn2.Checked;
        DataIn["HasOwn2"] = hasOwn2;
        if (hasOwn2)
        {
          string n1 = TextOwn2NameFirst.Text.Trim();
          string n2 = TextOwn2NameMiddle.Text.Trim();
          string n3 = TextOwn2NameLast.Text.Trim();
          string nn = PersonName.NameFull(n1, n2, n3);
          string nr = PersonName.NameFullReverse(n1, n2, n3);

          DataIn["Own2NameFirst"] = n1;
          DataIn["Own2NameMiddle"] = n2;
          DataIn["Own2NameLast"] = n3;
          DataIn["Own2Name"] = nn;
          DataIn["Own2NameReverse"] = nr;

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
          string n1 = TextIns2NameFirst.Text.Trim();
          string n2 = TextIns2NameMiddle.Text.Trim();
          string n3 = TextIns2NameLast.Text.Trim();
          string nn = PersonName.NameFull(n1, n2, n3);
          string nr = PersonName.NameFullReverse(n1, n2, n3);

          DataIn["Ins2NameFirst"] = n1;
          DataIn["Ins2NameMiddle"] = n2;
          DataIn["Ins2NameLast"] = n3;
          DataIn["Ins2Name"] = nn;
          DataIn["Ins2NameReverse"] = nr;

          if (CheckIns2DOB.Checked) DataIn["Ins2DOB"] = DateIns2DOB.Value;
          DataIn["Ins2Age"] = TextForm.GetInt32(TextIns2Age.Text);
          if (RadioIns2SexMale.Checked) DataIn["Ins2Sex"] = 0;
          else DataIn["Ins2Sex"] = 1;
        }
      }

      int itype = GetTheType();
      DataIn["Type"] = itype;

      // With no tax item selected, an empty Packet is used, so TaxName and TaxCode take whatever
      // GetString gives for a missing key.
      if (PanelTax.Enabled)
      {
        Packet p;
        if (DropTax.SelectedItem != null) p = (Packet)((ProfileItem)DropTax.SelectedItem).ItemData;
        else p = new Packet();
        DataIn["TaxName"] = p.GetString("Name");
        DataIn["TaxCode"] = p.GetString("Code");
      }

      DataIn["HasStretchRMD"] = CheckStretchRMD.Checked;
      if (PanelStretchRMD.Enabled)
      {
        // The stretch RMD panel needs the client's date of birth. Without it the whole pull fails,
        // even when muted.
        if (DataPerson.TestValue("ClientDOB"))
        {
          DateTime dtDOBClient = DataPerson.GetDateTime("ClientDOB");

          if (TextDeceasedName.Text.Trim().Length == 0) throw new Validation(lang["ValidDeceasedName"], TextDeceasedName);
          DataIn["DeceasedName"] = TextDeceasedName.Text.Trim();

          if (DateDeceasedDOB.NullValue) throw new Validation(lang["ValidDeceasedDOB"], DateDeceasedDOB);
          DataIn["DeceasedDOB"] = DateDeceasedDOB.Value;

          if (DateDeceasedDOD.NullValue) throw new Validation(lang["ValidDeceasedDOD"], DateDeceasedDOD);
          // The date of death must fall on or after both the deceased's and the client's date of
          // birth, and on or after the fixed cut-off date.
          if (DateDeceasedDOD.Value < DateDeceasedDOB.Value) throw new Validation(lang["ValidDeceasedDODSelf"], DateDeceasedDOD);
          if (DateDeceasedDOD.Value < dtDOBClient) throw new Validation(lang["ValidDeceasedDODClient"], DateDeceasedDOD);
          if (DateDeceasedDOD.Value < new DateTime(2020, 01, 01)) throw new Validation(lang["ValidDeceasedDODSecure"], DateDeceasedDOD);
          DataIn["DeceasedDOD"] = DateDeceasedDOD.Value;
        }
        else
        {
          throw new Validation(lang["ValidStretchDOB"], CheckStretchRMD);
        }
      }

      // count1 counts a used declared strategy and count2 counts used indexed strategies.
      // accumulate must total exactly 100, for example 40 declared plus 35 and 25 indexed.
      int count1 = 0;
      int count2 = 0;
      decimal accumulate = 0;

      decimal declared = DataDeclared.GetDecimal("Percent");
      if (declared > 0) count1++;
      accumulate = accumulate + declared;

      n = ListIndexed.Count;
      decimal[] indexed = new decimal[n];
      for (i = 0; i < n; i++)
      {
        Packet p = (Packet)ListIndexed[i];
        indexed[i] = p.GetDecimal("Percent");
        if (indexed[i] > 0) count2++;
        accumulate = accumulate + indexed[i];
      }

      if (accumulate != 100 && !mute)
      {
        string fmtX = lang["ValidPercent"];

        throw new Validation(fmtX, GridStrategy);
      }

      // The declared-rate cap applies only when the profile both has the key and holds a non-null
      // value for it.
      string profilex1 = "Outlay(" + IndexerType[itype] + ").MaxPercentDR";
      if (Profile.Exists(profilex1) && Profile.GetData(profilex1) != null)
      {
        decimal percentmax = Profile.GetDecimal(profilex1);
        if (declared > percentmax && !mute)
        {
          string fmtX = lang["ValidMaxPercentDR"];
          fmtX = fmtX.Replace("$Max", TextForm.SetPercent(percentmax, 0));

          throw new Validation(fmtX, GridStrategy);
        }
      }

      // A strategy maximum of 0 means no limit. Only indexed strategies count against it.
      int strategymax = Profile.GetInt32("Outlay(" + IndexerType[itype] + ").MaxStrategy");
      if (strategymax > 0 && count2 > strategymax && !mute)
      {
        string fmtX = lang["ValidMaxStrategy"];
        fmtX = fmtX.Replace("$Max", strategymax.ToString());

        throw new Validation(fmtX, GridStrategy);
      }

      DataIn["PercDeclared"] = declared;
      for (i = 0; i < n; i++)
      {
        string stri = i.ToString();
        // Each indexed percent is written twice, once as a numbered key and once as an array
        // element. ConstructTextDescription reads the array form.
        DataIn["PercIndexed" + stri] = indexed[i];
        DataIn["PercIndexed", i] = indexed[i];
      }

      DataIn["StratDeclared"] = DataDeclared;
      for (i = 0; i < n; i++)
      {
        DataIn["StratIndexed", i] = (Packet)ListIndexed[i];
      }

      premin = Profile.GetDecimal("Outlay(" + IndexerType[itype] + ").PremSingleMin");
      premax = Profile.GetDecimal("Outlay(" + IndexerType[itype] + ").PremSingleMax");
      // A missing or zero single-premium maximum falls back to 1,000,000.
      if (premax == 0) premax = 1000000;
      // Age-banded overrides are scanned for ages 1 through AgeStart, and the last one present
      // wins. For example, with AgeStart 70 and keys _60 and _65, the _65 value applies.
      for (i = 0; i < AgeStart; i++)
      {
        string stri = (i + 1).ToString();
        string profilei1 = "Outlay(" + IndexerType[itype] + ").PremSingleMax_" + stri;
        if (Profile.Exists(profilei1) && Profile.GetData(profilei1) != null) premax = Profile.GetDecimal(profilei1);
      }

      // In income mode 1 the rider single-premium limits replace the base limits where present,
      // and their age-banded overrides apply the same way.
      if (GetIncomeMode() == 1)
      {
        string profiled1 = "Outlay(" + IndexerType[itype] + ").RiderSingleMin";
        if (Profile.GetData(profiled1) != null) premin = Profile.GetDecimal(profiled1);
        string profilex2 = "Outlay(" + IndexerType[itype] + ").RiderSingleMax";
        if (Profile.GetData(profilex2) != null) premax = Profile.GetDecimal(profilex2);
        for (i = 0; i < AgeStart; i++)
        {
          string stri = (i + 1).ToString();
          string profilei2 = "Outlay(" + IndexerType[itype] + ").RiderSingleMax_" + stri;
          if (Profile.Exists(profilei2) && Profile.GetData(profilei2) != null) premax = Profile.GetDecimal(profilei2);
        }
      }

      decimal prem = TextForm.GetDecimal(TextPremSingle.Text);
      if (!IsHomeOffice)
      {
        bool premrequired = Profile.GetBoolean("Outlay(" + IndexerType[itype] + ").PremSingleRequired");
        // The premium range is enforced only when the profile requires a premium or one was
        // entered. Home office skips it entirely.
        if (premrequired || prem > 0)
        {
          if (prem < premin || prem > premax)
          {
            if (!mute)
            {
              string fmtX = lang["ValidPremium"];
              fmtX = fmtX.Replace("$Min", TextForm.SetDollar(premin, 2));
              fmtX = fmtX.Replace("$Max", TextForm.SetDollar(premax, 2));

              throw new Validation(fmtX, TextPremSingle);
            }
          }
        }
      }
      DataIn["Premium"] = prem;
      DataIn["ModePrem"] = 0;

      // All 100 modal premium slots are zeroed first, so the modal premium array is always
      // populated even when the flexible panel is off.
      for (i = 0; i < 100; i++) DataIn["MP", i] = 0;

      if (PanelPremFlexible.Enabled)
      {
        k = 0;
        if (DropPremMode.SelectedItem != null) k = (int)((ProfileItem)DropPremMode.SelectedItem).ItemData;
        DataIn["ModePrem"] = k;
        // The flexible minimum is an annual figure split by the mode frequency. For example, an
        // annual minimum of 1,200 with a frequency of 12 gives 100 per payment.
        premin = Profile.GetDecimal("Outlay(" + IndexerType[itype] + ").PremFlexMin") / (decimal)ModeFreq[k];
        premax = Profile.GetDecimal("Outlay(" + IndexerType[itype] + ").PremFlexMax");
        if (premax == 0) premax = 1000000;
        for (i = 0; i < AgeStart; i++)
        {
          string stri = (i + 1).ToString();
          string profilei1 = "Outlay(" + IndexerType[itype] + ").PremFlexMax_" + stri;
          if (Profile.Exists(profilei1) && Profile.GetData(profilei1) != null) premax = Profile.GetDecimal(profilei1);
        }

        n = AgeExpire;
        // Flexible premiums are checked and stored only up to AgeExpire or AgeStart + YearsPrem,
        // whichever comes first. Later ages stay 0.
        if (YearsPrem > 0) n = System.Math.Min(n, AgeStart + YearsPrem);
        for (i = AgeStart; i < n; i++)
        {
          if (!IsHomeOffice && MP[i] > 0)
          {
            if (MP[i] < premin || MP[i] > premax)
            {
              if (!mute)
              {
                string fmtX = lang["ValidMP"];
                fmtX = fmtX.Replace("$Min", TextForm.SetDollar(premin, 2));
                fmtX = fmtX.Replace("$Max", TextForm.SetDollar(premax, 2));

                throw new Validation(fmtX, TextPremFlexible);
              }
            }
          }
          DataIn["MP", i] = MP[i];
        }
      }

      // Either a single premium or a first-year modal premium must be present.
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

        // yearMax is the longest withdrawal lock-out among the indexed strategies actually used.
        // No withdrawal may occur in the first yearMax years. RMD withdrawals are exempt.
        int yearMax = 0;
        n = ListIndexed.Count;
        for (i = 0; i < n; i++)
        {
          Packet p = (Packet)ListIndexed[i];
          if (p.GetDecimal("Percent") > 0)
          {
            yearMax = System.Math.Max(yearMax, p.GetInt32("WithAfterYear"));
          }
        }
        if (string.Compare(withType, "RMD", true) == 0) yearMax = 0;

        if (yearMax > 0)
        {
          for (i = AgeStart; i < AgeExpire; i++)
          {
            // This strategy lock-out check also applies to the home office, unlike the
            // product-level check below.
            if (MW[i] != 0 && i - AgeStart < yearMax && !mute)
            {
              string fmtX = lang["ValidMWStrategyYear"];
              fmtX = fmtX.Replace("$Year", TextForm.SetInteger(yearMax));

              throw new Validation(fmtX, PushViewWith);
            }
          }
        }

        // Bounds stay 0 for types other than Amount and Rate. That means any positive value of
        // those types is rejected unless the caller is home office or mute.
        premin = 0;
        premax = 0;
        if (string.Compare(withType, "Amount", true) == 0)
        {
          premin = Profile.GetDecimal("Outlay(" + IndexerType[itype] + ").WithMin");
          premax = Profile.GetDecimal("Outlay(" + IndexerType[itype] + ").WithMax");
          // A zero withdrawal maximum falls back to 100,000,000.
          if (premax == 0) premax = 100000000;
        }
        if (string.Compare(withType, "Rate", true) == 0)
        {
          premin = 1;
          premax = 100;
        }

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

            // Only positive entries are range-checked. Negative entries act as type markers (see
            // the withdrawal text below) and bypass the bounds.
            if (MW[i] > 0)
            {
              if (MW[i] < premin || MW[i] > premax)
              {
                if (!mute)
                {
                  string fmtX = lang["ValidMW"];
                  if (string.Compare(withType, "Amount", true) == 0)
                  {
                    fmtX = fmtX.Replace("$Min", TextForm.SetDollar(premin, 0));
                    fmtX = fmtX.Replace("$Max", TextForm.SetDollar(premax, 0));
                  }
                  if (string.Compare(withType, "Rate", true) == 0)
                  {
                    fmtX = fmtX.Replace("$Min", TextForm.SetPercent(premin, 2));
                    fmtX = fmtX.Replace("$Max", TextForm.SetPercent(premax, 2));
                  }

                  throw new Validation(fmtX, DropWithType);
                }
              }
            }
          }

          DataIn["MW", i] = MW[i];
        }

        if (PanelFee.Enabled)
        {
          DataIn["HasFeeRate"] = CheckHasFeeRate.Checked;

          if (PanelFeeRate.Enabled)
          {
            decimal ratemax = TextForm.GetDecimal(TextFeeRate.Text);
            premin = 0;
            premax = GetFeeRateGuar();
            // A fee rate of 0 is rejected as well as one above the guaranteed rate.
            if (ratemax == 0 || ratemax > premax)
            {
              if (!mute)
              {
                string fmtX = lang["ValidFeeRate"];
                fmtX = fmtX.Replace("$Max", TextForm.SetPercent(premax, 2));

                throw new Validation(fmtX, TextFeeRate);
              }
            }
            DataIn["FeeRate"] = ratemax;
          }
        }
      }

      DataIn["IncomeMode"] = GetIncomeMode();

      if (PanelRider.Enabled && DropRiderItem.SelectedIndex != -1)
      {
        Packet pr = (Packet)ListRider[DropRiderItem.SelectedIndex];

        DataIn["LIBRName"] = ((ProfileItem)DropRiderItem.SelectedItem).ItemName;
        DataIn["LIBRCode"] = ((ProfileItem)DropRiderItem.SelectedItem).ItemData;

        bool begnow = false;
        int beglife = 0;
        if (CheckRiderNow.Checked)
        {
          begnow = true;
          beglife = AgeStart;
        }
        else
        {
          // With no rider age picked, the rider defaults to one year below the rider's AgeTo.
          if (DropRiderAge.SelectedItem == null) beglife = pr.GetInt32("AgeTo") - 1;
          else beglife = (int)DropRiderAge.SelectedItem;
        }
        DataIn["LIBRNow"] = begnow;
        DataIn["LIBRAge"] = beglife;

        DataIn["LIBRMode"] = 0;

        ArrayList rlist = RiderControl();
        string rname = RadioNameTagGet(rlist);
        // When no option radio is selected, the option is inferred from the rider's flags. HasFree
        // takes precedence over HasInsured when both are set.
        if (rname.Length == 0)
        {
          if (pr.GetBoolean("HasInsured")) rname = "DeathBenefit";
          if (pr.GetBoolean("HasFree")) rname = "FreeWithdrawal";
        }
        DataIn["LIBROption", 0] = rname;
        DataIn["LIBROption"] = rname;

        if (GroupRiderSpouse.Enabled)
        {
          if (CheckSpouseDOB.Checked) DataIn["LIBRSpouseDOB"] = DateSpouseDOB.Value;
          DataIn["LIBRSpouseAge"] = TextForm.GetInt32(TextSpouseAge.Text);

          int sLVBRYearSpan = 25;
          // The spouse's age may differ from the client's start age by at most 25 years.
          if (Math.Abs(DataIn.GetInt32("AgeStart") - DataIn.GetInt32("LIBRSpouseAge")) > sLVBRYearSpan && !mute)
          {
            Control cx = (CheckSpouseDOB.Checked) ? DateSpouseDOB : (Control)TextSpouseAge;
            string fmtX = lang["ValidRiderAgeSpan"];

            fmtX = fmtX.Replace("$Span", TextForm.SetInteger(sLVBRYearSpan));
            throw new Validation(fmtX, cx);
          }

          // The spouse's age is projected to the rider start. For example, with a spouse aged 60,
          // a rider age of 68 and AgeStart 65, the result is 63.
          int liAgeSpouseCurrent = DataIn.GetInt32("LIBRSpouseAge") + (DataIn.GetInt32("LIBRAge") - DataIn.GetInt32("AgeStart"));
          DataIn["LIBRSpouseAgeInc"] = liAgeSpouseCurrent;

          // The younger of the two lives at rider start must be at least 55.
          int liAgeYounger = System.Math.Min(beglife, liAgeSpouseCurrent);
          int liAgeMinimum = 55;
          if (liAgeYounger < liAgeMinimum && !mute)
          {
            string fmtX = lang["ValidRiderAgeMinimum"];
            fmtX = fmtX.Replace("$Min", TextForm.SetInteger(liAgeMinimum));

            throw new Validation(fmtX, DropRiderYear);
          }
        }

        if (GroupRiderLife.Enabled)
        {
          DataIn["LIBRInsuredName"] = TextLifeName.Text.Trim();
          if (DataIn.GetString("LIBRInsuredName").Length == 0 && !mute) throw new Validation(lang["ValidLifeName"], TextLifeName);

          if (CheckLifeDOB.Checked) DataIn["LIBRInsuredDOB"] = DateLifeDOB.Value;
          DataIn["LIBRInsuredAge"] = TextForm.GetInt32(TextLifeAge.Text);

          // The insured's age check uses the older of the client and the named insured.
          int agelife = Math.Max(DataPerson.GetInt32("ClientAge"), DataIn.GetInt32("LIBRInsuredAge"));
          int agemin = pr.GetInt32("InsuredMin");
          int agemax = pr.GetInt32("InsuredMax");
          if (agelife < agemin || agelife > agemax)
          {
            if (!mute)
            {
              string fmtX = lang["ValidLifeAge"];
              fmtX = fmtX.Replace("$Min", TextForm.SetInteger(agemin));
              fmtX = fmtX.Replace("$Max", TextForm.SetInteger(agemax));

              throw new Validation(fmtX, DropRiderItem);
            }
          }
        }
      }

      if (PanelAnn.Enabled)
      {
        int clientmax = 0;
        if (DropAnnAge.SelectedItem == null) clientmax = AgeStop;
        else clientmax = (int)DropAnnAge.SelectedItem;
        DataIn["ClientAnnAge"] = clientmax;

        // The payout mode is fixed at 3.
        DataIn["ModePay"] = 3;

        j = 0;
        ArrayList blist = AnnControl();
        n = blist.Count;
        for (i = 0; i < n; i++)
        {
          CheckBox b = (CheckBox)blist[i];
          // Checked option tags are packed into consecutive AnnOption slots from index 0.
          if (b.Checked) DataIn["AnnOption", j++] = (string)b.Tag;
        }
        // At least one annuity option must be chosen. This check runs even when muted.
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

          // The joint age is projected to the payout year. For example, a joint age of 60 with
          // payout year 5 gives 64.
          DataIn["JointAnnAge"] = TextForm.GetInt32(TextJointAge.Text) + (int)DropAnnYear.SelectedItem - 1;

          int agejoint = DataIn.GetInt32("JointAnnAge");
          int agejmin = 45;
          int agejmax = 95;
          // For type 1 with a non-spouse joint, the joint annuitant may be at most 10 years
          // younger than the client's payout age.
          if (itype == 1 && !CheckJointSpouse.Checked) agejmin = Math.Max(agejmin, clientmax - 10);

          if (agejoint < agejmin || agejoint > agejmax)
          {
            if (!mute)
            {
              Control cx = (TextJointAge.Enabled) ? TextJointAge : (Control)DateJointDOB;
              string fmtX = lang["ValidAnnJointAge"];
              fmtX = fmtX.Replace("$Min", TextForm.SetInteger(agejmin));
              fmtX = fmtX.Replace("$Max", TextForm.SetInteger(agejmax));

              throw new Validation(fmtX, cx);
            }
          }
        }
      }

      ConstructTextDescription();
    }

    #region Construct

    /// <summary>
    /// Builds the short text pieces (premium, withdrawal, strategies, rider) and the combined
    /// description from DataIn. It assumes PullDataIn has just filled DataIn.
    /// </summary>
    private void ConstructTextDescription()
    {
      int i, j, k;

      // ModePrem and ModeWith index this array directly, so they must be in the range 0 to 3.
      string[] strMode4 = { "Annually", "Semiannually", "Quarterly", "Monthly" };

      Hashtable hashType = new Hashtable();
      hashType.Add("Amount", "Amount");
      hashType.Add("Rate", "Rate");
      hashType.Add("Interest", "Interest");
      hashType.Add("Free", "Free");
      hashType.Add("RMD", "RMD");

      int yAgeStart = DataIn.GetInt32("AgeStart");
      int yAgeExpire = DataIn.GetInt32("AgeExpire");

      // Premium

      string strP1 = string.Empty;
      decimal dec3 = DataIn.GetDecimal("Premium");
      if (dec3 > 0) strP1 = strP1 + TextForm.SetDollar(dec3, 0);

      decimal dmp = DataIn.GetDecimal("MP", yAgeStart);
      if (dmp > 0)
      {
        if (strP1.Length > 0) strP1 += ", ";
        strP1 = strP1 + TextForm.SetDollar(dmp, 0) + " " + strMode4[DataIn.GetInt32("ModePrem")];
      }

      DataIn["TextPremium"] = strP1;

      // Withdrawal

      string strW2 = string.Empty;
      decimal dmw = 0;
      int ibgn = 0;
      int iend = 0;
      // Only the first run of equal non-zero withdrawals is described. For example, 5,000 from age
      // 66 to 70 followed by 6,000 gives "age 66 to 70".
      for (i = yAgeStart; i < yAgeExpire; i++)
      {
        dmp = DataIn.GetDecimal("MW", i);
        if (dmp != 0)
        {
          dmw = dmp;
          ibgn = i;
          iend = i;
          for (j = i + 1; j < yAgeExpire; j++)
          {
            dmp = DataIn.GetDecimal("MW", j);
            if (dmp != dmw) break;
            else iend++;
          }
          break;
        }
      }
      if (dmw != 0)
      {
        strW2 += "Withdraw";
        // A negative value marks a type-driven withdrawal, described by its type name instead of
        // an amount.
        if (dmw < 0)
        {
          string strT = MyConvert.ToString(hashType[DataIn.GetString("WithType")]);
          if (strT.Length > 0) strW2 = strW2 + " " + strT;
        }
        else
        {
          switch (DataIn.GetString("WithType"))
          {
            case "Amount":
              strW2 = strW2 + " " + TextForm.SetDollar(dmw, 0);
              break;
            case "Rate":
              strW2 = strW2 + " " + TextForm.SetPercent(dmw, 2);
              break;
            default: break;
          }
        }
        strW2 = strW2 + " " + strMode4[DataIn.GetInt32("ModeWith")];
        strW2 += " age " + ibgn.ToString() + " to " + iend.ToString();
      }
      DataIn["TextWithdrawal"] = strW2;

      // Strategy

      string strC3 = string.Empty;
      int count3 = 0;
      if (DataIn.GetDecimal("PercDeclared") > 0) count3++;
      k = DataIn.SizeArray("PercIndexed");
      for (i = 0; i < k; i++)
      {
        if (DataIn.GetDecimal("PercIndexed", i) > 0) count3++;
      }
      if (count3 == 1)
      {
        strC3 = strC3 + count3.ToString() + " Strategy";
      }
      else
      {
        strC3 = strC3 + count3.ToString() + " Strategies";
      }
      DataIn["TextStratCount"] = strC3;

      string strS1 = string.Empty;
      if (DataIn.GetDecimal("PercDeclared") > 0)
      {
        Packet pd = DataIn.GetPacket("StratDeclared");
        decimal decd = pd.GetDecimal("Percent");
        string strd = pd.GetString("StrategyTag");
        if (strS1.Length > 0) strS1 += ", ";
        strS1 = strS1 + TextForm.SetPercent(decd, 0) + " " + strd;
      }
      k = DataIn.SizeArray("PercIndexed");
      for (i = 0; i < k; i++)
      {
        if (DataIn.GetDecimal("PercIndexed", i) > 0)
        {
          Packet pi = DataIn.GetPacket("StratIndexed", i);
          decimal deci = pi.GetDecimal("Percent");
          string stri = pi.GetString("StrategyTag");
          if (strS1.Length > 0) strS1 += ", ";
          strS1 = strS1 + TextForm.SetPercent(deci, 0) + " " + stri;
        }
      }
      DataIn["TextStratList"] = strS1;

      // Rider

      string strR1 = string.Empty;
      // The rider text is built only when a rider age was stored, which happens only when a rider
      // was selected.
      if (DataIn.TestValue("LIBRAge"))
      {
        strR1 += DataIn.GetString("LIBRName");
        strR1 = strR1 + " age " + DataIn.GetInt32("LIBRAge").ToString();
      }
      DataIn["TextRider"] = strR1;

      // Overall Description

      string strT2 = string.Empty;
      strT2 += strP1;
      // The strategy list is always appended after a comma, even when the premium text is empty.
      strT2 = strT2 + ", " + strS1;
      if (strW2.Length > 0) strT2 = strT2 + ", " + strW2;
      if (strR1.Length > 0) strT2 = strT2 + ", " + strR1;
      DataIn["TextDescription"] = strT2;
    }

    #endregion Construct

    /// <summary>
    /// Restores the saved print page choices to the enabled checkboxes. Any non-zero value means
    /// checked, and disabled boxes are left as they are.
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

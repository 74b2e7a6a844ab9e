/*
 * Keeps the product form's dependent controls in step with each other and with profile data, and
 * runs the calculation engine for solves and valuations. The fill methods save the current
 * selection, rebuild a combo box or range from the profile, settings or cached lists, then restore
 * the selection through DropFind or a matching find method. DoProdList, DoProduct and DoValue form
 * a chain: each runs only while its Valid flag is false, and each calls the one before it first.
 * DoFind and DoValue validate the form into DataPerson and DataIn, call the engine locally or
 * through the service with a method name, and read the results back from DataOut into the form
 * (MP, MW, the premium text, the graph list).
 */
using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;

using Library;

namespace FormEIA {
    public partial class FormEIA : Library.ProdForm {

        // Methods - Private: Support

        private void ResolveAnnJoint() {
            // The joint annuitant group is editable only while option 7 or option 8 is checked.
            bool is_enable = false;
            if (CheckAnnOpt7.Checked || CheckAnnOpt8.Checked) is_enable = true;

            // is_fill is true only when the group's enabled state is about to change; combined
            // with the else-if below, defaults are loaded from DataPerson only on a change from
            // disabled to enabled, so a user's edits survive later calls.
            bool is_fill = false;
            if (GroupAnnJoint.Enabled != is_enable) is_fill = true;

            // This must be set before the fill branch, because ResolveJointAge updates the
            // settlement label only while the group is enabled.
            GroupAnnJoint.Enabled = is_enable;
            // Disabling resets every joint field to blank, unchecked or today's date, so stale
            // joint data is not carried into the calculation.
            if (!is_enable) {
                CheckJointDOB.Checked = false;
                DateJointDOB.Value = DateTime.Today;
                TextJointAge.Text = string.Empty;
                LabelJointAnnAge.Text = string.Empty;
                RadioJointSexMale.Checked = false;
                RadioJointSexFemale.Checked = false;
                CheckJointSpouse.Checked = false;
            }
            else if (is_fill) {       // From Packet
                // A stored spouse date of birth wins; the age box is derived from it and the DOB
                // checkbox is ticked so the date picker becomes the active input.
                if (DataPerson.TestValue("SpouseDOB")) {
                    DateTime dob = DataPerson.GetDateTime("SpouseDOB");
                    DateJointDOB.Value = dob;
                    TextJointAge.Text = TextForm.SetInteger(PersonAge.CalcAgeLast(dob));
                    ResolveJointAge();
                    CheckJointDOB.Checked = true;
                }
                else {
                    // Without a stored DOB, the age comes from SpouseAge if present, otherwise
                    // from the client's own age, and a date of birth is back-computed from it with
                    // the DOB checkbox left clear.
                    int age = TheAge.AgeLast;
                    if (DataPerson.TestValue("SpouseAge")) {
                        age = DataPerson.GetInt32("SpouseAge");
                    }
                    DateJointDOB.Value = PersonAge.CalcDateOfBirth(age);
                    TextJointAge.Text = TextForm.SetInteger(age);
                    ResolveJointAge();
                    CheckJointDOB.Checked = false;
                }
                // Sex codes are 0 for male and nonzero for female. The default is the opposite of
                // the client: a male client gives 1, so the joint annuitant defaults to female. A
                // stored SpouseSex overrides this.
                int sex = 0;
                if (RadioClientSexMale.Checked) sex = 1;
                if (DataPerson.TestValue("SpouseSex")) {
                    sex = DataPerson.GetInt32("SpouseSex");
                }
                if (sex == 0) RadioJointSexMale.Checked = true;
                else RadioJointSexFemale.Checked = true;
                CheckJointSpouse.Checked = true;
            }
            // Runs on every path so the DOB/age enabling always matches the checkbox, including
            // after a reset.
            ResolveJointDOB();
        }
        /// <summary>
        /// Makes exactly one of the date picker and the age box editable, following CheckJointDOB,
        /// and mutes the date picker whenever it is disabled.
        /// </summary>
        private void ResolveJointDOB() {

            bool enable_dob, enable_age;
            if (CheckJointDOB.Checked) {
                enable_dob = true;
                enable_age = false;
            }
            else {
                enable_dob = false;
                enable_age = true;
            }
            DateJointDOB.Enabled = enable_dob;
            TextJointAge.Enabled = enable_age;
            if (!enable_dob) {
                DateJointDOB.Mute = true;
            }
            else {
                DateJointDOB.Mute = false;
            }
        }
        /// <summary>
        /// The settlement age is the joint age plus the selected annuitization year minus one. For
        /// example, a joint age of 62 with year 5 selected gives 62 + 5 - 1 = 66. It needs
        /// DropAnnYear to hold a selection.
        /// </summary>
        private void ResolveJointAge() {
            if (GroupAnnJoint.Enabled) {
                int joint_set_age = TextForm.GetInt32(TextJointAge.Text) + (int)DropAnnYear.SelectedItem - 1;
                LabelJointAnnAge.Text = "(Settlement Age " + joint_set_age.ToString() + ")";
            }
        }

        /// <summary>
        /// Returns the ItemData of the selected ProfileItem, or null when nothing is selected; fill
        /// methods call it before clearing a list so they can restore the choice afterwards.
        /// </summary>
        private object DropPull(System.Windows.Forms.ComboBox drop) {
            object obj = null;
            if (drop.SelectedItem != null) obj = ((Library.ProfileItem)drop.SelectedItem).ItemData;
            return obj;
        }
        /// <summary>
        /// Selects the first item whose ItemData equals obj (by Equals, so boxed numbers match by
        /// value). A null obj or no match selects index 0, and an empty list leaves the selection
        /// untouched.
        /// </summary>
        private void DropFind(System.Windows.Forms.ComboBox drop, object obj) {
            int tot = drop.Items.Count;
            if (tot > 0) {
                int target = 0;
                if (obj != null) {
                    for (int i = 0; i < tot; i++) {
                        object data = ((Library.ProfileItem)drop.Items[i]).ItemData;
                        if (data.Equals(obj)) {
                            target = i;
                            break;
                        }
                    }
                }
                drop.SelectedIndex = target;
            }
        }

        /// <summary>
        /// Rebuilds the agent group list from the global profile's AgentGroup array. Only enabled
        /// groups are kept, and home-office-only groups are kept only when IsHomeOffice is set.
        /// </summary>
        private void DropFillGroup(System.Windows.Forms.ComboBox drop) {
            object id_old = DropPull(drop);
            drop.Items.Clear();
            drop.Enabled = false;
            // The panel is shown whenever the AgentGroup array exists, even if filtering leaves no
            // groups; in that case the combo box stays disabled.
            if (Profile.Global.TestArray("AgentGroup")) {                                                               // Any Agent Group
                ArrayList groups = new ArrayList();
                int tot = Profile.Global.SizeArray("AgentGroup");
                for (int i = 0; i < tot; i++) {
                    Packet group = Profile.Global.GetPacket("AgentGroup", i);
                    bool is_enabled = group.GetBoolean("Enabled");
                    if (is_enabled) {
                        bool is_home_office_only = group.GetBoolean("HomeOfficeOnly");
                        if (!is_home_office_only || IsHomeOffice) groups.Add(group);
                    }
                }
                // Bubble sort on SortOrder followed by GroupName, concatenated. For example,
                // "1West" against "1East": string.Compare returns 1, so the pair is swapped and
                // East comes first. Each pass moves the largest remaining key to the end.
                tot = groups.Count - 1;
                for (int j = tot; j > 0; j--) {
                    for (int i = 0; i < j; i++) {
                        Packet prow = (Packet)groups[i];
                        Packet qrow = (Packet)groups[i + 1];
                        string sort_1 = prow.GetString("SortOrder") + prow.GetString("GroupName");
                        string sort_2 = qrow.GetString("SortOrder") + qrow.GetString("GroupName");
                        if (string.Compare(sort_1, sort_2) == 1) {
                            groups[i] = qrow; groups[i + 1] = prow;
                        }
                    }
                }
                foreach (Packet row in groups) {
                    string code = row.GetString("GroupCode");
                    string name = row.GetString("GroupName");
                    drop.Items.Add(new Library.ProfileItem(name, code));
                }
                // The earlier group code is restored by DropFind, falling back to the first group
                // when that code is gone.
                if (drop.Items.Count > 0) {
                    DropFind(drop, id_old);
                    drop.Enabled = true;
                }
                PanelAgentGroup.Enabled = true;
                PanelAgentGroup.Visible = true;
            }
            else {
                PanelAgentGroup.Enabled = false;
                PanelAgentGroup.Visible = false;
            }
        }
        /// <summary>
        /// Builds the payment mode list from profile flags under prefix (prefix.Root must exist;
        /// each of prefix.Annually, .Semiannually, .Quarterly, .Monthly equal to 1 adds that mode).
        /// ItemData holds mode codes 0 to 3. For example, with only Annually and Monthly set, the
        /// items are (annual, 0) and (monthly, 3).
        /// </summary>
        private void DropFillMode(System.Windows.Forms.ComboBox drop, string prefix) {
            object obj = null;
            if (drop.SelectedItem != null) obj = ((Library.ProfileItem)drop.SelectedItem).ItemData;

            drop.Items.Clear();
            Library.StringTable table = GetStringTable();
            if (Profile.Exists(prefix + ".Root")) {
                if (Profile.GetInt32(prefix + ".Annually") == 1) drop.Items.Add(new Library.ProfileItem(table["ModeAnnually"], 0));
                if (Profile.GetInt32(prefix + ".Semiannually") == 1) drop.Items.Add(new Library.ProfileItem(table["ModeSemiannually"], 1));
                if (Profile.GetInt32(prefix + ".Quarterly") == 1) drop.Items.Add(new Library.ProfileItem(table["ModeQuarterly"], 2));
                if (Profile.GetInt32(prefix + ".Monthly") == 1) drop.Items.Add(new Library.ProfileItem(table["ModeMonthly"], 3));
            }
            // An empty result always falls back to annual alone, so the list is never empty.
            if (drop.Items.Count == 0) {
                drop.Items.Add(new Library.ProfileItem(table["ModeAnnually"], 0));
            }
            DropFind(drop, obj);
            // A single choice is shown but locked.
            if (drop.Items.Count == 1) drop.Enabled = false;
            else drop.Enabled = true;
        }
        /// <summary>
        /// Offers amount, rate and free withdrawal types, plus RMD only when the current type is 1.
        /// It then restores the earlier choice (or the first item) and calls ResolveWithType so
        /// dependent controls follow the selection.
        /// </summary>
        private void DropFillWithType(System.Windows.Forms.ComboBox drop) {
            object obj = DropPull(drop);
            drop.Items.Clear();
            Library.StringTable table = GetStringTable();
            drop.Items.Add(new Library.ProfileItem(table["WithTypeAmount"], "Amount"));
            drop.Items.Add(new Library.ProfileItem(table["WithTypeRate"], "Rate"));
            drop.Items.Add(new Library.ProfileItem(table["WithTypeFree"], "Free"));
            if (GetTheType() == 1) drop.Items.Add(new Library.ProfileItem(table["WithTypeRMD"], "RMD"));
            DropFind(drop, obj);
            ResolveWithType();
        }

        /// <summary>
        /// Reads the product type. The radios give 0 or 1 while the type panel is enabled; if the
        /// tax panel is enabled, the selected tax packet's Type overrides the radios because it is
        /// read last. With neither panel enabled the result is 0.
        /// </summary>
        private int GetTheType() {
            int type = 0;
            if (PanelType.Enabled) {
                if (RadioType0.Checked) type = 0;
                if (RadioType1.Checked) type = 1;
            }
            if (PanelTax.Enabled) {
                Packet ptax = (DropTax.SelectedItem == null) ? new Packet() :
                    (Packet)((Library.ProfileItem)DropTax.SelectedItem).ItemData;
                type = ptax.GetInt32("Type");
            }
            return type;
        }
        /// <summary>
        /// enabled is a bitmask of the radios that can be chosen: 0x01 for type 0 and 0x02 for type
        /// 1. When only one radio is enabled it is checked whatever type was requested, and when
        /// both are enabled a type other than 1 maps to type 0. A mask of 0 changes nothing.
        /// </summary>
        private void SetTheType(int type) {
            if (PanelType.Enabled) {
                int enabled = 0;
                if (RadioType0.Enabled) enabled |= 0x01;
                if (RadioType1.Enabled) enabled |= 0x02;
                switch (enabled) {
                case 0x01:       // Type[0]
                    RadioType0.Checked = true;
                    break;
                case 0x02:       // Type[1]
                    RadioType1.Checked = true;
                    break;
                case 0x03:       // Type[0 or 1]
                    switch (type) {
                    case 1:
                        RadioType1.Checked = true;
                        break;
                    default:
                        RadioType0.Checked = true;
                        break;
                    }
                    break;
                }
            }
            // Selects the first tax entry whose Type equals type. With no match it keeps the
            // current selection, or the first entry when nothing is selected.
            if (PanelTax.Enabled) {
                int tot = DropTax.Items.Count;
                if (tot > 0) {
                    int index = DropTax.SelectedIndex;
                    if (index < 0) index = 0;
                    for (int i = 0; i < tot; i++) {
                        Packet ptax = (Packet)((Library.ProfileItem)DropTax.Items[i]).ItemData;
                        if (type == ptax.GetInt32("Type")) {
                            index = i;
                            break;
                        }
                    }
                    DropTax.SelectedIndex = index;
                }
            }
        }

        /// <summary>
        /// Returns the selected tax packet's Code, or an empty string when the tax panel is
        /// disabled.
        /// </summary>
        private string GetTheTax() {
            string code = string.Empty;
            if (PanelTax.Enabled) {
                Packet ptax = (DropTax.SelectedItem == null) ? new Packet() :
                    (Packet)((Library.ProfileItem)DropTax.SelectedItem).ItemData;
                code = ptax.GetString("Code");
            }
            return code;
        }
        /// <summary>
        /// Matches code case-insensitively against each tax entry's Code; with no match the current
        /// selection (or index 0) is kept.
        /// </summary>
        private void SetTheTax(string code) {
            if (PanelTax.Enabled) {
                int tot = DropTax.Items.Count;
                if (tot > 0) {
                    int index = DropTax.SelectedIndex;
                    if (index < 0) index = 0;
                    for (int i = 0; i < tot; i++) {
                        Packet ptax = (Packet)((Library.ProfileItem)DropTax.Items[i]).ItemData;
                        if (string.Compare(code, ptax.GetString("Code"), true) == 0) {
                            index = i;
                            break;
                        }
                    }
                    DropTax.SelectedIndex = index;
                }
            }
        }

        /// <summary>
        /// Maps the checked income radio to 0 (none), 1 (rider) or 2 (annuity), and returns -1 when
        /// none is checked.
        /// </summary>
        private int GetIncomeMode() {
            int mode = -1;
            if (RadioIncNone.Checked) mode = 0;
            if (RadioIncRider.Checked) mode = 1;
            if (RadioIncAnn.Checked) mode = 2;
            return mode;
        }
        /// <summary>
        /// A mode is applied only if its radio is enabled. An unknown or disabled mode passes the
        /// three radios, in the order none, rider, annuity, to RadioSelectFirst.
        /// </summary>
        private void SetIncomeMode(int mode) {
            bool is_found = false;
            switch (mode) {
            case 0:
                if (RadioIncNone.Enabled) { RadioIncNone.Checked = true; is_found = true; }
                break;
            case 1:
                if (RadioIncRider.Enabled) { RadioIncRider.Checked = true; is_found = true; }
                break;
            case 2:
                if (RadioIncAnn.Enabled) { RadioIncAnn.Checked = true; is_found = true; }
                break;
            }
            if (!is_found) {
                ArrayList list = new ArrayList();
                list.Add(RadioIncNone);
                list.Add(RadioIncRider);
                list.Add(RadioIncAnn);
                RadioSelectFirst(list);
            }
        }

        /// <summary>
        /// The profile key is built from the current type through IndexerType, as "Outlay(" +
        /// IndexerType[type] + ").FeeRateGuar".
        /// </summary>
        private decimal GetFeeRateGuar() {
            int type = GetTheType();
            return Profile.GetDecimal("Outlay(" + IndexerType[type] + ").FeeRateGuar");
        }

        /// <summary>
        /// Any index outside 0 to Count-1 is replaced by 0.
        /// </summary>
        private void RiderItemFind(int i) {
            int first = 0;
            int last = DropRiderItem.Items.Count - 1;
            if (i < first || i > last) i = 0;
            DropRiderItem.SelectedIndex = i;
        }
        private void RiderItemFind(string code) {
            DropFind(DropRiderItem, code);
        }
        /// <summary>
        /// Remembers the selected rider code, rebuilds the list from ListRider with "[SM]" removed
        /// from display names, and reselects by code. An empty or missing code ends on the first
        /// rider.
        /// </summary>
        private void RiderItemFill() {
            string code = string.Empty;
            if (DropRiderItem.SelectedIndex != -1) {
                code = (string)((Library.ProfileItem)DropRiderItem.SelectedItem).ItemData;
            }
            DropRiderItem.Items.Clear();
            int tot = ListRider.Count;
            for (int i = 0; i < tot; i++) {
                Packet p = (Packet)ListRider[i];
                DropRiderItem.Items.Add(new Library.ProfileItem(p.GetString("Name").Replace("[SM]", string.Empty), p.GetString("Code")));
            }
            RiderItemFind(code);
        }

        /// <summary>
        /// An exact match selects that age and stops the scan. Otherwise the index is that of the
        /// last 65 or 85 passed, so 85 wins when both occur before any exact match. When neither
        /// occurs, the last age is selected.
        /// </summary>
        private void RiderAgeFind(int rider_age) {
            int index = -1;
            int tot = DropRiderAge.Items.Count;
            for (int i = 0; i < tot; i++) {
                int age = (int)DropRiderAge.Items[i];
                if (age == rider_age) {
                    index = i;
                    break;
                }
                else if (age == 65) {
                    index = i;
                }
                else if (age == 85) {
                    index = i;
                }
            }
            if (index == -1) {
                DropRiderAge.SelectedIndex = tot - 1;
            }
            else {
                DropRiderAge.SelectedIndex = index;
            }
        }
        /// <summary>
        /// The default age is AgeStart + 9, clamped to AgeFrom..AgeTo. For example, AgeFrom 50,
        /// AgeTo 90 and AgeStart 60 give max(50, min(90, 69)) = 69. An existing selection replaces
        /// this default.
        /// </summary>
        private void RiderAgeFill(Packet p) {
            int age_from = p.GetInt32("AgeFrom");
            int age_to = p.GetInt32("AgeTo");
            int age = Math.Max(age_from, Math.Min(age_to, AgeStart + 10 - 1));
            if (DropRiderAge.SelectedIndex != -1) age = (int)DropRiderAge.SelectedItem;

            DropRiderAge.Items.Clear();
            DropRiderYear.Items.Clear();
            // Ages run from age_from up to age_to - 1. The parallel year list numbers policy years
            // from AgeStart as year 1, so age 60 with AgeStart 60 is year 1.
            for (int i = age_from; i < age_to; i++) {
                DropRiderAge.Items.Add(i);
                DropRiderYear.Items.Add(i - AgeStart + 1);
            }
            RiderAgeFind(age);
        }

        /// <summary>
        /// Follows the same rules as RiderAgeFind: an exact match, otherwise the last 65 or 85
        /// scanned, otherwise the final item.
        /// </summary>
        private void AnnAgeFind(int ann_age) {
            int index = -1;
            int tot = DropAnnAge.Items.Count;
            for (int i = 0; i < tot; i++) {
                int age = (int)DropAnnAge.Items[i];
                if (age == ann_age) {
                    index = i;
                    break;
                }
                else if (age == 65) {
                    index = i;
                }
                else if (age == 85) {
                    index = i;
                }
            }
            if (index == -1) {
                DropAnnAge.SelectedIndex = tot - 1;
            }
            else {
                DropAnnAge.SelectedIndex = index;
            }
        }
        /// <summary>
        /// Lists annuitization ages from AgeStart to AgeExpire - 1, with matching policy years. The
        /// first default is AgeExpire itself, which is never in the list. For example, AgeStart 60
        /// and AgeExpire 95 give ages 60 to 94, and the fallback in AnnAgeFind selects 85.
        /// </summary>
        private void AnnAgeFill() {
            int age_from = AgeStart;
            int age_to = AgeExpire;
            int age = age_to;
            if (DropAnnAge.SelectedIndex != -1) age = (int)DropAnnAge.SelectedItem;

            DropAnnAge.Items.Clear();
            DropAnnYear.Items.Clear();
            for (int i = age_from; i < age_to; i++) {
                DropAnnAge.Items.Add(i);
                DropAnnYear.Items.Add(i - AgeStart + 1);
            }
            AnnAgeFind(age);
        }

        /// <summary>
        /// Does nothing while the period group is disabled. Otherwise an unmatched period selects
        /// the first entry.
        /// </summary>
        private void AnnPeriodFind(int period) {
            if (GroupAnnPeriod.Enabled) {
                int tot = DropAnnPeriod.Items.Count;
                if (tot > 0) {
                    int index = 0;
                    for (int i = 0; i < tot; i++) {
                        int item = (int)DropAnnPeriod.Items[i];
                        if (item == period) {
                            index = i;
                            break;
                        }
                    }
                    DropAnnPeriod.SelectedIndex = index;
                }
            }
        }
        /// <summary>
        /// The period range comes from the first ListAnn packet and includes both ends. The default
        /// is PeriodMax unless a period is already selected.
        /// </summary>
        private void AnnPeriodFill() {
            Packet ann = (Packet)ListAnn[0];
            int period_min = ann.GetInt32("PeriodMin");
            int period_max = ann.GetInt32("PeriodMax");
            int period = period_max;
            if (DropAnnPeriod.SelectedIndex != -1) period = (int)DropAnnPeriod.SelectedItem;

            DropAnnPeriod.Items.Clear();
            for (int i = period_min; i <= period_max; i++) {
                DropAnnPeriod.Items.Add(i);
            }
            AnnPeriodFind(period);
        }

        // Methods - Private: Find

        private void DoFind(int find_type, int find_basis, int targ_type, int targ_age, decimal targ_amount, bool[] find_age) {
            if (DoProduct()) {
                QuoteDirty = true;
                Application.DoEvents();

                // failed turns true on a validation failure, and the solve runs only while it stays
                // false.
                bool failed = false;
                try {
                    PullDataDescribe(false);
                    PullDataPerson(false);
                    PullDataIn(false);
                }
                catch (Library.Validation ve) {
                    failed = true;
                    TabMain.SelectedTab = ve.FormTab;
                    ve.FormControl.Focus();
                    string heading = GetStringTable()["ValidHeading"];
                    MyMessageBox.Show(this, ve.Message, heading, MessageBoxButtons.OK, MessageBoxIcon.Warning, GetFontFactor(GetFontSize()), GetLangElement());
                }

                if (!failed) {
                    // TargAge is stored one lower than the age passed in.
                    DataIn["FindType"] = find_type;
                    DataIn["FindBasis"] = find_basis;
                    DataIn["TargType"] = targ_type;
                    DataIn["TargAge"] = targ_age - 1;
                    DataIn["TargAmount"] = targ_amount;
                    // For the array solves, each flagged year's MP or MW entry in DataIn is set to
                    // -1 before the Find call; years that are not flagged keep the values just
                    // pulled from the form.
                    switch (find_type) {
                    case 0:         // Prem On Date[Prem]
                        break;
                    case 1:         // Prem On Date[Pmts]
                        for (int i = 0; i < find_age.Length; i++) {
                            if (find_age[i]) DataIn["MP", i] = -1;
                        }
                        break;
                    case 2:         // With On Date[Pmts]
                        for (int i = 0; i < find_age.Length; i++) {
                            if (find_age[i]) DataIn["MW", i] = -1;
                        }
                        break;
                    }

                    Cursor = Cursors.WaitCursor;
                    if (p_mode == Library.ProxyMode.Service) {
                        ProdCalcLoad.Service(this, p_setup, ServiceURL, ServiceTimeout, ServiceGate, ServiceKey, ProdIndex, DataPerson, DataIn, DataOut, "Find");
                    }
                    else {
                        ProdCalcLoad.Invoke(RPath, Profile.GetString("ObjCalc"), Profile, DataPerson, DataIn, DataOut, "Find");
                    }
                    Library.StringTable table = GetStringTable();
                    decimal amount = 0;
                    int type = GetTheType();
                    switch (find_type) {
                    case 0:     // Premium
                        amount = DataOut.GetDecimal("Premium");
                        if (amount == 0) {
                            string heading = table["FindHeading"];
                            string message = table["FindPremNone"];
                            MyMessageBox.Show(this, message, heading, MessageBoxButtons.OK, MessageBoxIcon.Warning, GetFontFactor(GetFontSize()), GetLangElement());
                        }
                        else {
                            // A profile maximum of 0 means 100,000,000. Issue ages above 75 cap
                            // the premium at 750,000, and above 80 at 500,000. For example,
                            // AgeStart 78 with a profile maximum of 1,000,000 gives 750,000. The
                            // solved amount is clamped to these bounds, with a message for each
                            // clamp.
                            decimal min = Profile.GetDecimal("Outlay(" + IndexerType[type] + ").PremSingleMin");
                            decimal max = Profile.GetDecimal("Outlay(" + IndexerType[type] + ").PremSingleMax");
                            if (max == 0) max = 100000000;
                            if (AgeStart > 75) {
                                max = 750000;
                                if (AgeStart > 80) max = 500000;
                            }
                            if (amount < min) {
                                string heading = table["FindHeading"];
                                string message = table["FindPremMin"];
                                MyMessageBox.Show(this, message, heading, MessageBoxButtons.OK, MessageBoxIcon.Warning, GetFontFactor(GetFontSize()), GetLangElement());
                                amount = min;
                            }
                            if (amount > max) {
                                string heading = table["FindHeading"];
                                string message = table["FindPremMax"];
                                MyMessageBox.Show(this, message, heading, MessageBoxButtons.OK, MessageBoxIcon.Warning, GetFontFactor(GetFontSize()), GetLangElement());
                                amount = max;
                            }
                            TextPremSingle.Text = TextForm.SetDollar(amount, 2);
                        }
                        break;
                    case 1:     // Premium Array
                        // Only the first flagged year's result is read; after clamping, that one
                        // amount is written to every flagged year.
                        for (int i = 0; i < find_age.Length; i++) {
                            if (find_age[i]) {
                                amount = DataOut.GetDecimal("MP", i);
                                break;
                            }
                        }
                        if (amount == 0) {
                            string heading = table["FindHeading"];
                            string message = table["FindPremNone"];
                            MyMessageBox.Show(this, message, heading, MessageBoxButtons.OK, MessageBoxIcon.Warning, GetFontFactor(GetFontSize()), GetLangElement());
                        }
                        else {
                            int mode = 0;
                            if (DropPremMode.SelectedItem != null) mode = (int)((Library.ProfileItem)DropPremMode.SelectedItem).ItemData;
                            // The flexible premium minimum from the profile is divided by ModeFreq
                            // for the selected mode index (0 when no mode is selected), while the
                            // maximum is not divided.
                            decimal min = Profile.GetDecimal("Outlay(" + IndexerType[type] + ").PremFlexMin") / ModeFreq[mode];
                            decimal max = Profile.GetDecimal("Outlay(" + IndexerType[type] + ").PremFlexMax");
                            if (max == 0) max = 100000000;
                            if (AgeStart > 75) {
                                max = 750000;
                                if (AgeStart > 80) max = 500000;
                            }
                            if (amount < min) {
                                string heading = table["FindHeading"];
                                string message = table["FindPremMin"];
                                MyMessageBox.Show(this, message, heading, MessageBoxButtons.OK, MessageBoxIcon.Warning, GetFontFactor(GetFontSize()), GetLangElement());
                                amount = min;
                            }
                            if (amount > max) {
                                string heading = table["FindHeading"];
                                string message = table["FindPremMax"];
                                MyMessageBox.Show(this, message, heading, MessageBoxButtons.OK, MessageBoxIcon.Warning, GetFontFactor(GetFontSize()), GetLangElement());
                                amount = max;
                            }
                        }
                        // This runs even when the solve returned 0, so the flagged years are then
                        // set to 0 after the warning.
                        for (int i = 0; i < find_age.Length; i++) {
                            if (find_age[i]) MP[i] = amount;
                        }
                        ShowArrayMP();
                        break;
                    case 2:     // Withdrawal Array
                        for (int i = 0; i < find_age.Length; i++) {
                            if (find_age[i]) {
                                amount = DataOut.GetDecimal("MW", i);
                                break;
                            }
                        }
                        if (amount == 0) {
                            string heading = table["FindHeading"];
                            string message = table["FindWithNone"];
                            MyMessageBox.Show(this, message, heading, MessageBoxButtons.OK, MessageBoxIcon.Warning, GetFontFactor(GetFontSize()), GetLangElement());
                        }
                        else {
                            // Withdrawal bounds use the same no-maximum default of 100,000,000 but
                            // no age caps.
                            decimal min = Profile.GetDecimal("Outlay(" + IndexerType[type] + ").WithMin");
                            decimal max = Profile.GetDecimal("Outlay(" + IndexerType[type] + ").WithMax");
                            if (max == 0) max = 100000000;
                            if (amount < min) {
                                string heading = table["FindHeading"];
                                string message = table["FindWithMin"];
                                MyMessageBox.Show(this, message, heading, MessageBoxButtons.OK, MessageBoxIcon.Warning, GetFontFactor(GetFontSize()), GetLangElement());
                                amount = min;
                            }
                            if (amount > max) {
                                string heading = table["FindHeading"];
                                string message = table["FindWithMax"];
                                MyMessageBox.Show(this, message, heading, MessageBoxButtons.OK, MessageBoxIcon.Warning, GetFontFactor(GetFontSize()), GetLangElement());
                                amount = max;
                            }
                        }
                        for (int i = 0; i < find_age.Length; i++) {
                            if (find_age[i]) MW[i] = amount;
                        }
                        ShowArrayMW();
                        break;
                    }
                    // The array and premium changes above make any earlier valuation stale; the
                    // wait cursor is cleared only on this successful path.
                    NoValue();
                    Cursor = null;
                }
            }
        }

        /// <summary>
        /// Succeeds once at least one product is listed and then stays cached in ValidProdList. An
        /// empty list reports a validation error and focuses the client state control.
        /// </summary>
        private bool DoProdList() {
            if (!ValidProdList) {
                Application.DoEvents();
                try {
                    int tot = DropProduct.Items.Count;
                    if (tot == 0) throw new Library.Validation(GetStringTable()["ValidProdList"], DropClientState);
                    ValidProdList = true;
                }
                catch (Library.Validation ve) {
                    TabMain.SelectedTab = ve.FormTab;
                    ve.FormControl.Focus();
                    string heading = GetStringTable()["ValidHeading"];
                    MyMessageBox.Show(this, ve.Message, heading, MessageBoxButtons.OK, MessageBoxIcon.Warning, GetFontFactor(GetFontSize()), GetLangElement());
                }
            }
            return ValidProdList;
        }
        /// <summary>
        /// Pulls product data only after the product list is valid; the result is cached in
        /// ValidProduct until something resets it.
        /// </summary>
        private bool DoProduct() {
            if (!ValidProduct) {
                if (DoProdList()) {
                    Application.DoEvents();
                    try {
                        PullDataProduct(false);
                        ValidProduct = true;
                    }
                    catch (Library.Validation ve) {
                        TabMain.SelectedTab = ve.FormTab;
                        ve.FormControl.Focus();
                        string heading = GetStringTable()["ValidHeading"];
                        MyMessageBox.Show(this, ve.Message, heading, MessageBoxButtons.OK, MessageBoxIcon.Warning, GetFontFactor(GetFontSize()), GetLangElement());
                    }
                }
            }
            return ValidProduct;
        }
        /// <summary>
        /// Validates describe, person and input data, calls the engine's StrategyAnalysis and then
        /// Values, and caches success in ValidValue. A validation failure shows a message and
        /// leaves ValidValue false.
        /// </summary>
        private bool DoValue() {
            if (!ValidValue) {
                if (DoProduct()) {
                    QuoteDirty = true;
                    Application.DoEvents();

                    bool failed = false;
                    try {
                        PullDataDescribe(false);
                        PullDataPerson(false);
                        PullDataIn(false);
                    }
                    catch (Library.Validation ve) {
                        failed = true;
                        TabMain.SelectedTab = ve.FormTab;
                        ve.FormControl.Focus();
                        string heading = GetStringTable()["ValidHeading"];
                        MyMessageBox.Show(this, ve.Message, heading, MessageBoxButtons.OK, MessageBoxIcon.Warning, GetFontFactor(GetFontSize()), GetLangElement());
                    }
                    if (!failed) {
                        int income_mode = DataIn.GetInt32("IncomeMode");
                        // With the rider income mode and a rider that carries a benefit, any
                        // nonzero withdrawal triggers a yes/no warning. The rider is looked up by
                        // the combo box's selected index, so ListRider and DropRiderItem must stay
                        // aligned.
                        if (income_mode == 1) {
                            Library.Packet rider = (Library.Packet)ListRider[DropRiderItem.SelectedIndex];
                            if (rider.GetBoolean("HasBenefit")) {
                                bool has_with = false;
                                for (int i = 0; i < MW.Length; i++) {
                                    if (DataIn.GetDecimal("MW", i) != 0) {
                                        has_with = true;
                                        break;
                                    }
                                }
                                if (has_with) {
                                    Library.StringTable common_strings = GetStringTable();
                                    string heading = common_strings["WarnHeading"];
                                    string message = common_strings["WarnWithdrawal"];
                                    if (MyMessageBox.Show(this, message, heading, MessageBoxButtons.YesNo, MessageBoxIcon.Warning, GetFontFactor(GetFontSize()), GetLangElement()) == DialogResult.Yes) {
                                        // Passing an empty string makes DropFind select the first
                                        // withdrawal type.
                                        DropFind(DropWithType, string.Empty);
                                        ResolveWithType();
                                        // Withdrawals are cleared both on the form and in DataIn,
                                        // so the run below and the rebuilt texts see none. Answering No keeps them.
                                        for (int i = 0; i < MW.Length; i++) MW[i] = 0;
                                        ShowArrayMW();
                                        DataIn["WithType"] = DropPull(DropWithType);
                                        for (int i = 0; i < MW.Length; i++) DataIn["MW", i] = 0;
                                        ConstructTextDescription();
                                    }
                                }
                            }
                        }
                        Cursor = Cursors.WaitCursor;
                        if (p_mode == Library.ProxyMode.Service) {
                            ProdCalcLoad.Service(this, p_setup, ServiceURL, ServiceTimeout, ServiceGate, ServiceKey, ProdIndex, DataPerson, DataIn, DataOut, "StrategyAnalysis");
                        }
                        else {
                            ProdCalcLoad.Invoke(RPath, Profile.GetString("ObjCalc"), Profile, DataPerson, DataIn, DataOut, "StrategyAnalysis");
                        }
                        // The strategy output is held across the Values run and pushed back
                        // afterwards, so DataOut carries both the values and DataStrategy.
                        ArrayList list = DataOut.PullArrayList("DataStrategy");
                        if (p_mode == Library.ProxyMode.Service) {
                            ProdCalcLoad.Service(this, p_setup, ServiceURL, ServiceTimeout, ServiceGate, ServiceKey, ProdIndex, DataPerson, DataIn, DataOut, "Values");
                        }
                        else {
                            ProdCalcLoad.Invoke(RPath, Profile.GetString("ObjCalc"), Profile, DataPerson, DataIn, DataOut, "Values");
                        }
                        DataOut.PushArrayList("DataStrategy", list);
                        ValidValue = true;
                        // GraphList is comma-separated; an empty string yields no graphs. One
                        // Graph is built per name, in order, and the same names label the graph
                        // radio buttons.
                        string[] names = new string[0];
                        string graph_list = DataOut.GetString("GraphList");
                        if (graph_list.Length > 0) names = graph_list.Split(',');
                        GraphList.Clear();
                        foreach (string name in names) {
                            Library.Graph g = new Library.Graph();
                            GraphInvoke(g, name);
                            GraphList.Add(g);
                        }
                        RadioNameTagList(ControlGraph(), names);
                        Cursor = null;

                        #region debug
                        // In debug mode, a Debug path in DataOut that names an existing file is
                        // loaded into a modal debug viewer.
                        if (IsDebug) {
                            string debug_path = DataOut.GetString("Debug");
                            if (debug_path.Length > 0) {
                                if (File.Exists(debug_path)) {
                                    Library.FormDebug debug = new Library.FormDebug(GetFontFactor(GetFontSize()));
                                    debug.Init.Parent = Init;
                                    debug.FileLoad(debug_path);
                                    debug.ShowDialog(this);
                                }
                            }
                        }
                        #endregion debug

                    }
                }
            }
            return ValidValue;
        }
    }
}

/*
 * Builds the product side of the form: a comparison grid across every listed product, the choice
 * of one product, and the loading of that product's settings from Profile into form state.
 * DrawProduct runs ProdCalcLoad's GetInfo for each product twice. The first pass collects the
 * non-FR strategy key columns, and the second fills in the values; Profile.Root is moved during
 * these passes and restored at the end. FindProduct picks the drop-down entry, or calls
 * ProductClear when the list is empty. ProductSetup reads age, premium, declared and indexed
 * strategy settings, each with an optional state-specific override, and then IncomeSetup filters
 * riders and annuitization into ListRider and ListAnn.
 */
using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Library;

namespace FormEIA {
  public partial class FormEIA : ProdForm {
    // product

    private void DrawProduct() {
      // adjust is never set to true in this method, so the sizing adjustment near the end runs on
      // every draw.
      bool adjust;
      int count;
      int i, j;

      adjust = false;

      // The grid is reset before anything else, so an empty product list leaves it blank.
      GridProduct.Reset();
      count = DropProduct.Items.Count;
      if (count > 0) {
        // local

        string old_root;

        // Profile.Root is shared with the other methods. It is saved here and put back after both
        // product passes, because each pass points it at a different product.
        old_root = Profile.Root;

        // load keys

        KeyFeatureList keys;

        Packet input;
        Packet option;
        Packet output;
        Packet strategy;
        KeyFeatureItem key;
        int n, k;

        // First pass: collect a KeyFeatureItem for each non-FR strategy of each product, so the
        // grid knows its extra key columns before any product values are written.
        keys = new KeyFeatureList();

        for (i = 0; i < count; i++) {
          // Pointing Root at the product makes relative keys such as ObjCalc resolve to that
          // product's own entries.
          Profile.Root = "Product(" + ((ProductItem) DropProduct.Items[i]).ProdIndex + ")";

          input = new Packet();
          input["AgentAgency"] = TheAgency;
          input["AgentGroup"] = TheGroup;
          input["ClientAge"] = TheAge.AgeLast;
          input["ClientStateCode"] = TheState.StateCode;

          option = new Packet();
          option["HomeOffice"] = IsHomeOffice;
          option["PropStateCode"] = TheState.StateCode;
          // The second pass below builds the same input and option packets, so the strategies it
          // looks up match the ones collected here.
          option["Premium"] = 1000000m;

          output = new Packet();

          ProdCalcLoad.Invoke(RPath, Profile.GetString("ObjCalc"), Profile, input, option, output, "GetInfo");

          if (output.TestArray("Strategy")) {
            for (n = output.SizeArray("Strategy"), k = 0; k < n; k++) {
              strategy = output.GetPacket("Strategy", k);
              // Passing true to string.Compare ignores case, so any casing of FR is skipped; FR
              // strategies get no key column.
              if (string.Compare(strategy.GetString("StrategyTag"), "FR", true) != 0) {
                key = new KeyFeatureItem(strategy);
                keys.Append(key);
              }
            }
          }
        }

        // setup grid

        GridProduct.Suspend();

        GridProduct.CellPadX = 5;
        GridProduct.CellPadY = 1;
        GridProduct.CanScrollV = true;
        GridProduct.CanScrollH = true;

        GridProduct.FontName = GridProduct.Font.Name;
        
        StringTable strings;
        strings = GetStringTable();

        // Layout 0 puts products in rows. Headings fill rows 1 and 2, and columns 1 to 5 hold the
        // name, bonus, surrender period, guaranteed rate and illustrated rate. Key columns start
        // at column 6.
        if (ProdGridLayout == 0) {
          // initialize headings

          GridProduct.FontSize = (int) (GridProduct.Font.Size * 0.85f);
          GridProduct.FontBold = false;
          GridProduct.CellAlignY = 2;
          GridProduct.CellAlignX = 0;
          GridProduct[1, 2] = strings["GridProductName"];
          GridProduct.CellAlignY = 2;
          GridProduct.CellAlignX = 1;
          GridProduct[2, 2] = strings["GridProductBonus"] + "\r\n" + strings["GridProductPremium"];
          GridProduct[3, 2] = strings["GridProductSurrender"] + "\r\n" + strings["GridProductCharge"] + "\r\n" + strings["GridProductPeriod"];
          GridProduct[4, 2] = strings["GridProductGuaranteed"] + "\r\n" + strings["GridProductDeclared"] + "\r\n" + strings["GridProductInterest"] + "\r\n" + strings["GridProductRate"];
          GridProduct[5, 2] = strings["GridProductIllustrated"] + "\r\n" + strings["GridProductDeclared"] + "\r\n" + strings["GridProductInterest"] + "\r\n" + strings["GridProductRate"];
        
          for (i = 0; i < keys.Count; i++) {
            key = keys[i];

            // Font sizes are the grid font scaled and truncated to int. For a 10 point font, group
            // names in heading row 1 get 11.5, which becomes 11, and captions in row 2 get 8.5,
            // which becomes 8.
            GridProduct.FontSize = (int) (GridProduct.Font.Size * 1.15f);
            GridProduct.FontBold = false;
            GridProduct.CellAlignY = 2;
            GridProduct.CellAlignX = 1;
            // Key i goes in column 5 + i + 1, so three keys fill columns 6, 7 and 8.
            GridProduct[5 + i + 1, 1] = key.group_name;

            GridProduct.FontSize = (int) (GridProduct.Font.Size * 0.85f);
            GridProduct.FontBold = false;
            GridProduct.CellAlignY = 2;
            GridProduct.CellAlignX = 1;
            GridProduct[5 + i + 1, 2] = key.caption.Replace("|", "\r\n");
          }

          // Two heading rows here, so the product rows written below start at row 3.
          GridProduct.HeadingSize = 2;
        }
        
        // Layout 1 is the transpose. Column 1 holds the attribute headings in rows 2 to 5 and the
        // key headings from row 6. Each product gets its own column, starting at column 2, with
        // its caption in row 1.
        if (ProdGridLayout == 1) {
          // initialize headings

          GridProduct.FontSize = (int) (GridProduct.Font.Size * 0.85f);
          GridProduct.FontBold = false;
          GridProduct.CellAlignY = 0;
          GridProduct.CellAlignX = 0;
          GridProduct[1, 2] = strings["GridProductBonus"] + " " + strings["GridProductPremium"];
          GridProduct[1, 3] = strings["GridProductSurrender"] + " " + strings["GridProductCharge"] + " " + strings["GridProductPeriod"];
          GridProduct[1, 4] = strings["GridProductGuaranteed"] + " " + strings["GridProductDeclared"] + " " + strings["GridProductInterest"] + " " + strings["GridProductRate"];
          GridProduct[1, 5] = strings["GridProductIllustrated"] + " " + strings["GridProductDeclared"] + " " + strings["GridProductInterest"] + " " + strings["GridProductRate"];

          for (i = 0; i < keys.Count; i++) {
            key = keys[i];

            // In this layout a caption stays on one line, with each | replaced by a space.
            GridProduct[1, 5 + i + 1] = key.caption.Replace("|", " ");
          }

          GridProduct.HeadingSize = 1;
        }

        // initialize data

        string name;
        string caption;
        string bonus;
        string surr_period;
        string gint_rate;
        string iint_rate;
        string[] keys_data;
        int column;

        int row;

        // Second pass: call GetInfo again for each product and write its values into that
        // product's row or column.
        for (i = 0; i < count; i++) {
          Profile.Root = "Product(" + ((ProductItem) DropProduct.Items[i]).ProdIndex + ")";

          input = new Packet();
          input["AgentAgency"] = TheAgency;
          input["AgentGroup"] = TheGroup;
          input["ClientAge"] = TheAge.AgeLast;
          input["ClientStateCode"] = TheState.StateCode;

          option = new Packet();
          option["HomeOffice"] = IsHomeOffice;
          option["PropStateCode"] = TheState.StateCode;
          option["Premium"] = 1000000m;

          output = new Packet();

          ProdCalcLoad.Invoke(RPath, Profile.GetString("ObjCalc"), Profile, input, option, output, "GetInfo");

          // The [SM] marker is removed from the name and caption before display.
          name = Profile.GetString("Name").Replace("[SM]", string.Empty);
          caption = Profile.GetString("Caption").Replace("[SM]", string.Empty);
          bonus = string.Empty;
          // bonus stays empty unless BonusPremium is positive, so a zero bonus shows as a blank
          // cell.
          if (output.GetDecimal("BonusPremium") > 0m) {
            bonus = TextForm.SetPercent(output.GetDecimal("BonusPremium"), 2);
          }
          // The surrender period is the whole-year count followed by the GridProductYears text;
          // for example, 7 becomes "7 " plus that text.
          surr_period = output.GetInt32("SurrYears").ToString() + " " + strings["GridProductYears"];
          gint_rate = TextForm.SetPercent(output.GetDecimal("GRate"), 2);
          iint_rate = TextForm.SetPercent(output.GetDecimal("IRate"), 2);

          // There is one slot per key column. Slots for keys this product lacks stay null and are
          // written as empty strings.
          keys_data = new string[keys.Count];

          if (output.TestArray("Strategy")) {
            for (n = output.SizeArray("Strategy"), k = 0; k < n; k++) {
              strategy = output.GetPacket("Strategy", k);
              if (string.Compare(strategy.GetString("StrategyTag"), "FR", true) != 0) {
                key = new KeyFeatureItem(strategy);
                // keys.Find returns the column index of the collected key that this strategy
                // matches, so its rate lands under the right heading.
                keys_data[keys.Find(key)] = key.key_rate;
              }
            }
          }

          GridProduct.FontBold = false;

          if (ProdGridLayout == 0) {
            // With HeadingSize 2, the first product (i = 0) lands in row 3.
            row = GridProduct.HeadingSize + 1 + i;

            GridProduct.FontSize = (int) (GridProduct.Font.Size * 1f);
            GridProduct.CellAlignY = 0;
            GridProduct.CellAlignX = 0;
            GridProduct[1, row] = name;

            GridProduct.FontBold = false;
            GridProduct.CellAlignX = 2;
            GridProduct[2, row] = bonus;
            GridProduct[3, row] = surr_period;
            GridProduct[4, row] = gint_rate;
            GridProduct[5, row] = iint_rate;

            for (j = 0; j < keys.Count; j++) {
              GridProduct[5 + j + 1, row] = keys_data[j] == null ? string.Empty : keys_data[j];
            }
          }
          
          if (ProdGridLayout == 1) {
            // Column 1 holds headings, so product i goes in column i + 2; the first product is in
            // column 2.
            column = 1 + i + 1;

            GridProduct.FontSize = (int) (GridProduct.Font.Size * 0.85f);
            GridProduct.CellAlignY = 0;
            GridProduct.CellAlignX = 1;
            GridProduct[column, 1] = caption.Replace("|", "\r\n");

            GridProduct.FontSize = (int) (GridProduct.Font.Size * 1f);
            GridProduct.FontBold = false;
            GridProduct.CellAlignX = 2;
            GridProduct[column, 2] = bonus;
            GridProduct[column, 3] = surr_period;
            GridProduct[column, 4] = gint_rate;
            GridProduct[column, 5] = iint_rate;

            for (j = 0; j < keys.Count; j++) {
              GridProduct[column, 5 + j + 1] = keys_data[j] == null ? string.Empty : keys_data[j];
            }
          }
        }
        
        // size grid

        for (i = 0; i < GridProduct.GridWidth; i++) {
          // Grid indexes start at 1 here, so loop index i sizes column i + 1 to its automatic
          // width. The row loop below works the same way.
          GridProduct.XSize(i + 1, GridProduct.XAuto(i + 1));
        }
        for (i = 0; i < GridProduct.GridHeight; i++) {
          GridProduct.YSize(i + 1, GridProduct.YAuto(i + 1));
        }

        // adjust

        if (!adjust) {
          if (ProdGridLayout == 0) {
            // A zero width hides column 2, the bonus premium column, in layout 0. Layout 1 hides
            // the bonus row the same way with a zero height.
            GridProduct.XSize(2, 0);
          }
          if (ProdGridLayout == 1) {
            GridProduct.YSize(2, 0);
          }
        }

        // restore

        GridProduct.Resume();

        // Root goes back to its value on entry, so later Profile reads see the same root as before
        // the draw.
        Profile.Root = old_root;
      }
    }

    /// <summary>
    /// Selects the entry matching p_index in DropProduct. It falls back to the first entry when
    /// p_index is empty or matches nothing, and with an empty list it clears Root and all product
    /// state instead.
    /// </summary>
    private void FindProduct(string p_index) {
      int count;
      int i;

      count = DropProduct.Items.Count;
      if (count == 0) {
        // Root is emptied because there is no product left to point it at.
        Profile.Root = string.Empty;
        ProductClear();
        NoProdList();
      } else {
        i = -1;
        if (p_index.Length == 0) {
          i = 0;
        } else {
          for (int x = 0; x < count; x++) {
            // IsEqual decides the match, and the first matching entry wins.
            if (((ProductItem) DropProduct.Items[x]).IsEqual(p_index)) {
              i = x;
              break;
            }
          }
          if (i == -1) {
            i = 0;
          }
        }
        DropProduct.SelectedIndex = i;
      }
    }

    /// <summary>
    /// Resets every product-derived field and control to its no-product state, covering what
    /// ProductSetup fills in.
    /// </summary>
    private void ProductClear() {
      CompIndex = string.Empty;
      CompName = string.Empty;
      ProdIndex = string.Empty;
      ProdName = string.Empty;
      ProdClass = string.Empty;
      ProdType = string.Empty;
      ProdApp = string.Empty;
      ProdUrl = string.Empty;
      PushUrl.Enabled = false;
      PushUrl.Visible = false;

      // With no product, AgeStart falls back to the nearest age and both stop and expiry to 100,
      // so the age range stays defined.
      AgeStart = TheAge.AgeNearest;
      AgeStop = 100;
      AgeExpire = 100;
      YearsPrem = 0;

      ClearType();

      NoDR = false;
      DataDeclared.Reset();
      ListIndexed.Clear();
      ListFiltered.Clear();
      // DrawStrategy runs after both lists are cleared, so the strategy display comes out empty.
      DrawStrategy();
      LabelFiltered.Text = string.Empty;

      PushRollRet.Enabled = false;
      PushRollRet.Visible = false;

      TextPremFlexible.Text = string.Empty;
      DropPremMode.Items.Clear();
      PanelPremFlexible.Enabled = false;

      DropWithType.Items.Clear();
      TextWithAmount.Text = string.Empty;
      DropWithMode.Items.Clear();
      PanelWithdrawal.Enabled = false;

      // IncomeClear empties the rider and annuitization lists, then resolves income with nothing
      // in them.
      IncomeClear();

      SetCaption();
      NoProduct();
    }

    /// <summary>
    /// Reads the product at the current Profile.Root into form fields. The order of steps matters:
    /// later steps use AgeStart, AgeExpire, the declared rate percent and MP as set by earlier
    /// ones.
    /// </summary>
    private void ProductSetup() {
      int count;
      int i;
      string state_prefix;

      // State overrides live under this prefix; for example, state code TX gives
      // "StateSpecific(TX).". Each section below uses the prefix only if that section's Root
      // exists there, and otherwise falls back to the unprefixed keys.
      state_prefix = "StateSpecific(" + TheState.StateCode + ").";

      CompIndex = Profile.GetString("Company");
      CompName = Profile.GetString("Company().Name");
      ProdIndex = Profile.GetString("Index");
      ProdName = Profile.GetString("Name");
      ProdClass = Profile.GetString("Class");
      ProdType = Profile.GetString("Type");
      ProdApp = Profile.GetString("FileApp");
      ProdUrl = Profile.GetString("Url");
      // The Url button is shown and enabled only when a Url is configured.
      if (ProdUrl.Length == 0) {
        PushUrl.Enabled = false;
        PushUrl.Visible = false;
      }
      else {
        PushUrl.Enabled = true;
        PushUrl.Visible = true;
      }

      string prefix;
      int TheMode, TheYears;
      decimal TheRate;
      Hashtable OldPercents;
      Packet TheStrategy;
      bool pass, can_quote, can_sell;
      Packet TheData;
      bool home_office_only;
      string agency_on, agency_off, agency, word;
      bool agency_match;
      string group_on, group_off, group;
      bool group_match;
      string key_field;
      int key_precision;
      decimal key_value;
      string key_caption;

      // age

      prefix = state_prefix;
      if (!Profile.Exists(prefix + "Age().Root")) {
        prefix = string.Empty;
      }

      // Mode 1 bases ages on the nearest age; any other value uses the last age.
      TheMode = Profile.GetInt32(prefix + "Age().Mode");
      if (TheMode == 1) {
        AgeStart = TheAge.AgeNearest;
      }
      else {
        AgeStart = TheAge.AgeLast;
      }

      TheYears = Profile.GetInt32(prefix + "Age().Years");
      // A missing or zero Years means 15, so an AgeStart of 60 gives an AgeStop of 75.
      if (TheYears == 0) {
        TheYears = 15;
      }
      AgeStop = AgeStart + TheYears;

      AgeExpire = Profile.GetInt32(prefix + "Age().Expire");

      // duration

      YearsPrem = 0;

      prefix = state_prefix;
      if (!Profile.Exists(prefix + "MultiplePremium().Root")) {
        prefix = string.Empty;
      }

      // If neither location has a MultiplePremium section, YearsPrem stays 0.
      if (Profile.Exists(prefix + "MultiplePremium().Root")) {
        YearsPrem = Profile.GetInt32(prefix + "MultiplePremium().Maximum");
      }

      // declared rate percent

      SetupType();
      // The Percent is read after SetupType and before the Reset below, so the current declared
      // percent survives the rebuild.
      TheRate = DataDeclared.GetDecimal("Percent");

      // indexed percents

      count = ListIndexed.Count;
      // The percent each indexed strategy already had is saved by its tag. This lets the rebuilt
      // list below carry it over to any strategy whose tag is still offered.
      OldPercents = new Hashtable();
      for (i = 0; i < count; i++) {
        TheStrategy = (Packet) ListIndexed[i];
        OldPercents[TheStrategy.GetString("StrategyTag")] = TheStrategy.GetDecimal("Percent");
      }

      // declared rate

      NoDR = false;
      // If a DR state table exists and holds 0 for this state, the declared rate is turned off;
      // without the table it stays on.
      if (Profile.Exists("State(DR).Root") && Profile.GetInt32("State(DR)." + TheState.StateCode) == 0) {
        NoDR = true;
      }

      DataDeclared.Reset();
      if (!NoDR) {
        DataDeclared["TheMethod"] = "FR";
        DataDeclared["TheName"] = "Declared Rate Strategy";
        DataDeclared["StrategyTag"] = "FR";
        // When NoDR is set, DataDeclared stays empty after the Reset.
        DataDeclared["Percent"] = TheRate;
      }

      ListIndexed.Clear();
      ListFiltered.Clear();

      prefix = state_prefix;
      if (!Profile.Exists(prefix + "IndexStrategy(0).Root")) {
        prefix = string.Empty;
      }

      // Strategies are read from index 0 until the first missing Root, so a gap in the numbering
      // ends the list.
      for (i = 0;; i++) {
        string strategy_prefix = prefix + "IndexStrategy(" + i.ToString() + ").";

        if (!Profile.Exists(strategy_prefix + "Root")) {
          break;
        }

        // The filters below all run in sequence and only ever clear pass, so a strategy is kept
        // only if it passes every filter.
        if (Profile.GetBoolean(strategy_prefix + "Enabled")) {
          pass = true;

          // state

          if (Profile.Exists(strategy_prefix + "State().Root")) {
            can_quote = false;
            can_sell = false;

            // StateApproval maps the code: +1 allows quoting, -1 allows selling only, and 0 or any
            // other code allows neither. Only quotable strategies pass.
            StateApproval(Profile.GetInt32(strategy_prefix + "State()." + TheState.StateCode), ref can_quote, ref can_sell);

            pass = can_quote;
            // A sell-only strategy is recorded in ListFiltered even if a later filter also fails
            // it, because this check runs first.
            if (!can_quote && can_sell) {
              TheData = new Packet();
              TheData["FundType"] = Profile.GetString(strategy_prefix + "FundType");
              TheData["FundDescription"] = Profile.GetString(strategy_prefix + "FundDescription");
              ListFiltered.Add(TheData);
            }
          }

          home_office_only = Profile.GetBoolean(strategy_prefix + "HomeOfficeOnly");
          // Strategies marked HomeOfficeOnly are dropped unless IsHomeOffice is set.
          if (!IsHomeOffice) {
            if (home_office_only) {
              pass = false;
            }
          }

          // agency

          agency_on = Profile.GetString(strategy_prefix + "FilterAgencyOn");
          agency_off = Profile.GetString(strategy_prefix + "FilterAgencyOff");
          if (agency_on.Length > 0) {
            // The agency and each listed word go through the same alphabetic filter. A match means
            // the agency starts with the word, ignoring case under the current culture.
            // FilterAgencyOn requires a match, and FilterAgencyOff forbids one.
            agency = GenNormalize.Filter(TheAgency, GenNormalizeChar.Alpha);

            agency_match = false;
            string[] words;
            words = agency_on.Split(';');
            for (int j = 0; j < words.Length; j++) {
              word = words[j];
              word = GenNormalize.Filter(word, GenNormalizeChar.Alpha);

              if (agency.StartsWith(word, true, System.Globalization.CultureInfo.CurrentCulture)) {
                agency_match = true;
                break;
              }
            }

            if (!agency_match) {
              pass = false;
            }
          }
          if (agency_off.Length > 0) {
            agency = GenNormalize.Filter(TheAgency, GenNormalizeChar.Alpha);

            agency_match = false;
            string[] words;
            words = agency_off.Split(';');
            for (int j = 0; j < words.Length; j++) {
              word = words[j];
              word = GenNormalize.Filter(word, GenNormalizeChar.Alpha);

              if (agency.StartsWith(word, true, System.Globalization.CultureInfo.CurrentCulture)) {
                agency_match = true;
                break;
              }
            }

            if (agency_match) {
              pass = false;
            }
          }

          // group

          group_on = Profile.GetString(strategy_prefix + "FilterGroupOn");
          group_off = Profile.GetString(strategy_prefix + "FilterGroupOff");
          if (group_on.Length > 0) {
            // Groups must match as whole strings, ignoring case. Each listed entry is trimmed, but
            // TheGroup is compared as it is.
            group = TheGroup;

            group_match = false;
            string[] groups;
            groups = group_on.Split(';');
            for (int j = 0; j < groups.Length; j++) {
              word = groups[j];
              word = word.Trim();

              if (string.Compare(group, word, true) == 0) {
                group_match = true;
                break;
              }
            }

            if (!group_match) {
              pass = false;
            }
          }
          if (group_off.Length > 0) {
            group = TheGroup;

            group_match = false;
            string[] groups;
            groups = group_off.Split(';');
            for (int j = 0; j < groups.Length; j++) {
              word = groups[j];
              word = word.Trim();

              if (string.Compare(group, word, true) == 0) {
                group_match = true;
                break;
              }
            }

            if (group_match) {
              pass = false;
            }
          }

          if (pass) {
            TheData = new Packet();

            TheData["TheMethod"] = Profile.GetString(strategy_prefix + "Method");
            TheData["TheName"] = Profile.GetString(strategy_prefix + "Name");
            TheData["StrategyTag"] = Profile.GetString(strategy_prefix + "StrategyTag");

            TheData["GroupName"] = Profile.GetString(strategy_prefix + "GroupName");

            TheData["MethodType"] = Profile.GetString(strategy_prefix + "MethodType");
            TheData["MethodName"] = Profile.GetString(strategy_prefix + "MethodName");

            TheData["FundType"] = Profile.GetString(strategy_prefix + "FundType");
            TheData["FundName"] = Profile.GetString(strategy_prefix + "FundName");
            TheData["FundSuffix"] = Profile.GetString(strategy_prefix + "FundSuffix");
            TheData["FundDescription"] = Profile.GetString(strategy_prefix + "FundDescription");
            TheData["FundIndex"] = Profile.GetString(strategy_prefix + "FundIndex");

            key_field = Profile.GetString(strategy_prefix + "KeyRateField");
            key_precision = Profile.GetInt32(strategy_prefix + "KeyRatePrecision");
            // KeyRateField names which value under Equity(Illustrated) to show. The value is
            // formatted with KeyRatePrecision decimals, and the result replaces $Rate in the
            // feature suffix and text.
            key_value = Profile.GetDecimal(strategy_prefix + "Equity(Illustrated)." + key_field);
            key_caption = TextForm.SetPercent(key_value, key_precision);
            TheData["KeyRateText"] = key_caption;
            TheData["KeyFeatureSuffix"] = Profile.GetString(strategy_prefix + "KeyFeatureSuffix").Replace("$Rate", key_caption);
            TheData["KeyFeatureText"] = Profile.GetString(strategy_prefix + "KeyFeatureText").Replace("$Rate", key_caption);

            TheData["WithAfterYear"] = Profile.GetInt32(strategy_prefix + "WithAfterYear");

            // The percent comes from the saved table, so a strategy keeps its allocation across a
            // reload as long as its tag is unchanged.
            TheData["Percent"] = MyConvert.ToDecimal(OldPercents[TheData.GetString("StrategyTag")]);

            ListIndexed.Add(TheData);
          }
        }
      }

      DrawStrategy();
      // LabelFiltered is set only after ListFiltered is complete.
      LabelFiltered.Text = GetStrategyNote();

      // roll ret

      if (Profile.GetBoolean("CanRollRet")) {
        PushRollRet.Enabled = true;
        PushRollRet.Visible = true;
      }
      else {
        PushRollRet.Enabled = false;
        PushRollRet.Visible = false;
      }

      // premium

      if (Profile.GetString("Type").Trim().ToUpper() == "SPDA") {
        // For the SPDA type, compared after trimming and upper-casing, every MP entry is zeroed
        // and the flexible premium panel is cleared and disabled.
        for (i = 0; i < MP.Length; i++) {
          MP[i] = 0;
        }

        TextPremFlexible.Text = string.Empty;
        DropPremMode.Items.Clear();
        PanelPremFlexible.Enabled = false;
      }
      else {
        PanelPremFlexible.Enabled = true;

        // The Mode(Premium) list is used when present; otherwise the generic Mode() list.
        prefix = "Mode(Premium)";
        if (!Profile.Exists(prefix + ".Root")) {
          prefix = "Mode()";
        }
        DropFillMode(DropPremMode, prefix);

        ShowArrayMP();
      }

      // withdrawal

      SetupWithdrawal();

      // income

      IncomeSetup();

      // end

      SetCaption();
      NoProduct();
    }

    /// <summary>
    /// Both flags are cleared first, so a code other than +1, 0 or -1 leaves a strategy or rider
    /// neither quotable nor sellable.
    /// </summary>
    private void StateApproval(int code, ref bool can_quote, ref bool can_sell) {
      can_quote = false;
      can_sell = false;

      switch (code) {
      case +1:
        can_quote = true;
        can_sell = true;
        break;
      case 0:
        break;
      case -1:
        can_sell = true;
        break;
      }
    }

    private void IncomeClear() {
      RiderNoteTempSuspend = false;
      ListRider.Clear();
      ListAnn.Clear();
      ResolveIncome();
    }

    /// <summary>
    /// Rebuilds ListRider and ListAnn for the current product. AppendRider reads AgeStart,
    /// AgeExpire, DataDeclared and the MP and MW arrays, so ProductSetup calls this after the
    /// premium and withdrawal steps.
    /// </summary>
    private void IncomeSetup() {
      // optional product

      RiderNoteTempSuspend = false;
      ListRider.Clear();
      // A single unnumbered LIBR() section takes precedence. Otherwise LIBR(1), LIBR(2) and so on
      // are read until the first missing one.
      if (Profile.Exists("LIBR().Root")) {
        AppendRider("LIBR()");
      }
      else {
        for (int i = 1;; i++) {
          string prefix;
          prefix = "LIBR(" + i.ToString() + ")";

          if (!Profile.Exists(prefix + ".Root")) {
            break;
          }

          AppendRider(prefix);
        }
      }

      // annuitization

      ListAnn.Clear();
      // Only the unnumbered Annuitize() section is read.
      if (Profile.Exists("Annuitize().Root")) {
        AppendAnn("Annuitize()");
      }

      // end

      ResolveIncome();
    }

    /// <summary>
    /// The rider is added only if every check passes in turn: a positive single premium, the date
    /// window, state approval, issue age, the agency and group filters, the premium and withdrawal
    /// allowances, and the state-code rule.
    /// </summary>
    private void AppendRider(string prefix) {
      if (TextForm.GetDecimal(TextPremSingle.Text) > 0m) {
        // indicator period

        bool pass;
        DateTime today;
        object start_on, stop_on;

        pass = true;
        today = DateTime.Today;
        start_on = Profile.GetData(prefix + ".DateOn");
        stop_on = Profile.GetData(prefix + ".DateOff");
        // Today must be on or after a DateOn that is a DateTime, so a missing DateOn fails. A
        // DateOff on or before today also fails, and if NoteTempSuspend is set it raises
        // RiderNoteTempSuspend.
        if (start_on is DateTime && today >= (DateTime) start_on) {
          if (stop_on is DateTime && today >= (DateTime) stop_on) {
            pass = false;

            if (Profile.GetBoolean(prefix + ".NoteTempSuspend")) {
              RiderNoteTempSuspend = true;
            }
          }
        }
        else {
          pass = false;
        }

        if (pass) {
          // state

          if (Profile.Exists(prefix + ".State().Root") && Profile.GetInt32(prefix + ".State()." + TheState.StateCode) == 0) {
            pass = false;
          }

          if (pass) {
            int age_min, age_max;

            // Type 1 uses the qualified age limits and any other type the non-qualified ones. Both
            // bounds are inclusive, so an AgeStart of 55 with limits 50 and 80 passes.
            if (GetTheType() == 1) {
              age_min = Profile.GetInt32(prefix + ".QualifiedMin");
              age_max = Profile.GetInt32(prefix + ".QualifiedMax");
            }
            else {
              age_min = Profile.GetInt32(prefix + ".NonQualifiedMin");
              age_max = Profile.GetInt32(prefix + ".NonQualifiedMax");
            }
            if (AgeStart < age_min || AgeStart > age_max) {
              pass = false;
            }

            if (pass) {
              // agency

              string agency_on, agency_off, agency, word;
              bool agency_match;
              string group_on, group_off, group;
              bool group_match;

              // This applies the same agency and group filtering as the index strategies in
              // ProductSetup.
              agency_on = Profile.GetString(prefix + ".FilterAgencyOn");
              agency_off = Profile.GetString(prefix + ".FilterAgencyOff");
              if (agency_on.Length > 0) {
                agency = GenNormalize.Filter(TheAgency, GenNormalizeChar.Alpha);

                agency_match = false;
                string[] words;
                words = agency_on.Split(';');
                for (int k = 0; k < words.Length; k++) {
                  word = words[k];
                  word = GenNormalize.Filter(word, GenNormalizeChar.Alpha);

                  if (agency.StartsWith(word, true, System.Globalization.CultureInfo.CurrentCulture)) {
                    agency_match = true;
                    break;
                  }
                }

                if (!agency_match) {
                  pass = false;
                }
              }
              if (agency_off.Length > 0) {
                agency = GenNormalize.Filter(TheAgency, GenNormalizeChar.Alpha);

                agency_match = false;
                string[] words;
                words = agency_off.Split(';');
                for (int k = 0; k < words.Length; k++) {
                  word = words[k];
                  word = GenNormalize.Filter(word, GenNormalizeChar.Alpha);

                  if (agency.StartsWith(word, true, System.Globalization.CultureInfo.CurrentCulture)) {
                    agency_match = true;
                    break;
                  }
                }

                if (agency_match) {
                  pass = false;
                }
              }

              // group

              group_on = Profile.GetString(prefix + ".FilterGroupOn");
              group_off = Profile.GetString(prefix + ".FilterGroupOff");
              if (group_on.Length > 0) {
                group = TheGroup;

                group_match = false;
                string[] groups;
                groups = group_on.Split(';');
                for (int k = 0; k < groups.Length; k++) {
                  word = groups[k];
                  word = word.Trim();

                  if (string.Compare(group, word, true) == 0) {
                    group_match = true;
                    break;
                  }
                }

                if (!group_match) {
                  pass = false;
                }
              }
              if (group_off.Length > 0) {
                group = TheGroup;

                group_match = false;
                string[] groups;
                groups = group_off.Split(';');
                for (int k = 0; k < groups.Length; k++) {
                  word = groups[k];
                  word = word.Trim();

                  if (string.Compare(group, word, true) == 0) {
                    group_match = true;
                    break;
                  }
                }

                if (group_match) {
                  pass = false;
                }
              }

              if (pass) {
                bool has_prem, has_with;

                has_prem = false;
                // Scans ages from AgeStart up to AgeExpire - 1 for any nonzero planned premium,
                // and below for any nonzero withdrawal.
                for (int i = AgeStart; i < AgeExpire; i++) {
                  if (MP[i] != 0) {
                    has_prem = true;
                    break;
                  }
                }
                has_with = false;
                for (int i = AgeStart; i < AgeExpire; i++) {
                  if (MW[i] != 0) {
                    has_with = true;
                    break;
                  }
                }
                // && binds tighter than ||, so the rider fails when premiums exist and AllowPrem
                // is 0, or when withdrawals exist and AllowWith is 0.
                if (has_prem && Profile.GetInt32(prefix + ".AllowPrem") == 0 || has_with && Profile.GetInt32(prefix + ".AllowWith") == 0) {
                  pass = false;
                }

                if (pass) {
                  // not approved in Missouri

                  if (System.DateTime.Today > new System.DateTime(2013, 11, 3) && string.Compare(TheState.StateCode, "MO", true) == 0 && DataDeclared.GetDecimal("Percent") > 0m && string.Compare(Profile.GetString(prefix + ".Code"), "IE") == 0) {
                    pass = false;
                  }

                  if (pass) {
                    Packet TheData;
                    string[] options;
                    string option_list;
                    bool can_zero;

                    TheData = new Packet();
                    TheData["Code"] = Profile.GetString(prefix + ".Code");
                    TheData["Name"] = Profile.GetString(prefix + ".Name");
                    // Election ages take the tighter of the year offsets and the elect limits.
                    // With AgeStart 60, MinYears 1 and ElectMin 50, AgeFrom is 61; with MaxYears
                    // 30 and ElectMax 85, AgeTo is 85.
                    TheData["AgeFrom"] = Math.Max(AgeStart + Profile.GetInt32(prefix + ".MinYears"), Profile.GetInt32(prefix + ".ElectMin"));
                    TheData["AgeTo"] = Math.Min(AgeStart + Profile.GetInt32(prefix + ".MaxYears"), Profile.GetInt32(prefix + ".ElectMax"));
                    can_zero = false;
                    // Year zero is offered only when it is configured and AgeStart has already
                    // reached ElectMin.
                    if (Profile.GetBoolean(prefix + ".AllowYearZero") && AgeStart >= Profile.GetInt32(prefix + ".ElectMin")) {
                      can_zero = true;
                    }
                    TheData["CanYearZero"] = can_zero;
                    options = new string[0];
                    option_list = Profile.GetString(prefix + ".Option");
                    if (option_list.Length > 0) {
                      // Options are split on commas without trimming; an empty setting gives an
                      // empty array.
                      options = option_list.Split(',');
                    }
                    TheData["Option"] = options;
                    TheData["HasInsured"] = Profile.GetBoolean(prefix + ".HasInsured");
                    TheData["InsuredMin"] = Profile.GetInt32(prefix + ".InsuredMin");
                    TheData["InsuredMax"] = Profile.GetInt32(prefix + ".InsuredMax");
                    TheData["HasBase"] = Profile.GetBoolean(prefix + ".HasBase");
                    TheData["HasRollup"] = Profile.GetBoolean(prefix + ".HasRollup");
                    TheData["HasRefund"] = Profile.GetBoolean(prefix + ".HasRefund");
                    TheData["HasDB"] = Profile.GetBoolean(prefix + ".HasDB");
                    TheData["HasFree"] = Profile.GetBoolean(prefix + ".HasFree");
                    TheData["HasBenefit"] = Profile.GetBoolean(prefix + ".HasBenefit");
                    TheData["FileSupplement"] = Profile.GetString(prefix + ".FileSupplement");
                    ListRider.Add(TheData);
                  }
                }
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Adds the annuitization section unless its state table holds 0 for the client's state.
    /// Options and period bounds are copied as read, with no further filtering.
    /// </summary>
    private void AppendAnn(string prefix) {
      // state

      if (Profile.Exists(prefix + ".State().Root") && Profile.GetInt32(prefix + ".State()." + TheState.StateCode) == 0) {
        return;
      }

      Packet TheData;
      string[] options;
      string option_list;

      TheData = new Packet();
      options = new string[0];
      option_list = Profile.GetString(prefix + ".Option");
      if (option_list.Length > 0) {
        options = option_list.Split(',');
      }
      TheData["Option"] = options;
      TheData["PeriodMin"] = Profile.GetInt32(prefix + ".PeriodMin");
      TheData["PeriodMax"] = Profile.GetInt32(prefix + ".PeriodMax");
      ListAnn.Add(TheData);
    }
  }
}

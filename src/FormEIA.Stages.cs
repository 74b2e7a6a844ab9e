/*
 * Builds the form's staged outputs: a year-by-year summary grid, a chosen graph, a rendered quote
 * and its print preview. Each stage has a Valid flag, so a Do method builds its stage only once
 * and then returns the cached flag. Each Do method first calls the stage it depends on: DoValue
 * for the summary, graph and output, DoGraphMake for the graph display and DoOutput for the
 * preview. The No methods run the other way, clearing flags and resetting displays down the chain.
 * The rest of the file substitutes URL placeholders and runs a popup text box that edits strategy
 * percentages in the strategy grid's last column.
 */
namespace FormEIA
{
  using System;
  using System.IO;
  using System.ComponentModel;
  using System.Drawing;
  using System.Drawing.Printing;
  using System.Windows.Forms;
  using Library;

  public partial class FormEIA : Library.ProdForm
  {
    // Summary
    private bool DoSummary()
    {
      // Different calc for Efficient Funds
      if (!ValidSummary)
      {
        // DoValue must succeed first; if it fails, ValidSummary stays false, the grid is left
        // untouched and false is returned.
        if (DoValue())
        {
          // Lets pending window messages run before the long grid build starts.
          Application.DoEvents();

          // Parameters
          bool isEfficient = (DataOut.GetInt32("Class") == 2);
          // A Class of 2 selects the packet layout: strategy values come from "IIndexed" packets
          // by index, and declared values come from an "IDeclared" packet. Other classes read flat
          // DataOut arrays. NoDR removes the declared block entirely.
          bool noDR = DataOut.GetBoolean("NoDR");

          int stratCount = DataOut.GetInt32("StrategyTotal");
          // stratCount sizes indexedColumn. A 0 in indexedColumn marks a hidden strategy for every
          // later loop.
          int showStrategy = Profile.GetInt32("PrintParams().StrategyShow");

          Library.StringTable table = GetStringTable();
          // symbolNA replaces the rate cells of non-FR strategies in rows where the packet's S
          // flag is set.
          string symbolNA = table["GridSummaryNA"];

          // Origin
          int gridColumn = 1;
          // Columns 1 and 2 hold contract year and age, so the first data block starts at column
          // 3.
          gridColumn += 2;

          // Total Column Index
          int totalColumn;

          // Declared Column Index
          int declaredColumn = 0;
          // The declared block is three columns wide (payment, rate, value). declaredColumn stays
          // 0 when NoDR is set or the block is hidden, and later code tests for 0 to mean "not
          // shown".
          if (!noDR)
          {
            // A StrategyShow of 0 lists every strategy. Any other value lists only those with a
            // positive allocation, and hidden ones keep a column of 0 in indexedColumn.
            if (showStrategy == 0 || DataIn.GetDecimal("PercDeclared") > 0)
            {
              declaredColumn = gridColumn;
              gridColumn += 3;
            }
          }

          // Indexed Column Indices
          int[] indexedColumn = new int[stratCount];
          for (int j = 0; j < stratCount; j++)
          {
            // Each shown strategy takes the next free column. An FR method type (case-insensitive)
            // takes three columns; any other type takes four because it adds an index change
            // column. Example: with the declared block shown and strategy 0 FR and strategy 1 not,
            // the blocks start at columns 3, 6 and 9, and the total block at 13.
            if (showStrategy == 0 || DataIn.GetDecimal("PercIndexed", j) > 0)
            {
              // The same packet choice is repeated in every later loop, so each block's width and
              // headings come from the same MethodType.
              Library.Packet xPacket = (isEfficient) ? DataOut.GetPacket("IIndexed", j) : DataOut.GetPacket("Strategy" + j.ToString());
              string methodType = xPacket.GetString("MethodType");
              if (string.Compare(methodType, "FR", true) == 0)
              {
                indexedColumn[j] = gridColumn;
                gridColumn += 3;
              }
              else
              {
                indexedColumn[j] = gridColumn;
                gridColumn += 4;
              }
            }
          }

          // The total block follows the last strategy block and is five columns wide: withdrawal,
          // income rider charge, account value, surrender value, death benefit.
          totalColumn = gridColumn;

          // Set Matrix Size
          LabelSummaryHead.Text = ProdName.Replace("[SM]", string.Empty) + " " + table["GridSummaryValues"];
          // Reset clears any earlier layout. Suspend is paired with the Resume at the end of the
          // build, so every cell and size change happens between them.
          GridSummary.Reset();
          GridSummary.Suspend();
          GridSummary.CanScrollV = true;
          GridSummary.CanScrollH = true;
          GridSummary.HotTracking = true;
          GridSummary.TipActive = true;
          GridSummary.CellAlignX = 1;
          GridSummary.FontName = GridSummary.Font.Name;
          // The row-1 block titles are written with the font at 1.25 times the base size. This is
          // set back to 1.0 before the row 8 and 9 titles.
          GridSummary.FontSize = (int)(GridSummary.Font.Size * 1.25F);
          GridSummary.FontBold = false;
          if (declaredColumn > 0)
          {
            GridSummary[declaredColumn, 1] = table["GridSummaryDeclared"];
            // SetSpan takes column, row, width and height here, so each title covers its whole
            // block: 3 columns for declared.
            GridSummary.SetSpan(declaredColumn, 1, 3, 1);
          }
          for (int j = 0; j < stratCount; j++)
          {
            if (indexedColumn[j] > 0)
            {
              Library.Packet xPacket = (isEfficient) ? DataOut.GetPacket("IIndexed", j) : DataOut.GetPacket("Strategy" + j.ToString());
              string methodType = xPacket.GetString("MethodType");
              // The title span matches the block width chosen in the column pass: 3 for FR, 4
              // otherwise.
              if (string.Compare(methodType, "FR", true) == 0)
              {
                GridSummary[indexedColumn[j], 1] = table["GridSummaryDeclared"];
                GridSummary.SetSpan(indexedColumn[j], 1, 3, 1);
              }
              else
              {
                GridSummary[indexedColumn[j], 1] = table["GridSummaryIndexed"];
                GridSummary.SetSpan(indexedColumn[j], 1, 4, 1);
              }
            }
          }
          GridSummary[totalColumn, 1] = table["GridSummaryTotal"];
          // The total title spans the five total columns.
          GridSummary.SetSpan(totalColumn, 1, 5, 1);

          // Set Titles
          GridSummary.FontName = GridSummary.Font.Name;
          GridSummary.FontSize = (int)(GridSummary.Font.Size * 1.0F);
          GridSummary.FontBold = false;
          // The first grid index is the column, as XSize sizes it below, and the second is the
          // row. Rows 1 to 9 form the heading band.
          GridSummary[1, 8] = table["GridSummaryContract"];
          // Rows 8 and 9 carry two-line column headings. Row 7 is used only for the third heading
          // line of the income rider column.
          GridSummary[1, 9] = table["GridSummaryYear"];
          GridSummary[2, 8] = table["GridSummaryAt"];
          GridSummary[2, 9] = table["GridSummaryAge"];

          // Title Values
          if (declaredColumn > 0)
          {
            // The declared value column has a heading only in row 9, so its row 8 cell stays
            // blank.
            GridSummary[declaredColumn, 8] = table["GridSummaryPurchase"];
            GridSummary[declaredColumn, 9] = table["GridSummaryPayment"];
            GridSummary[declaredColumn + 1, 8] = table["GridSummaryInterest"];
            GridSummary[declaredColumn + 1, 9] = table["GridSummaryRate"];
            GridSummary[declaredColumn + 2, 9] = table["GridSummaryValue"];
          }

          for (int j = 0; j < stratCount; j++)
          {
            if (indexedColumn[j] > 0)
            {
              Library.Packet xPacket = (isEfficient) ? DataOut.GetPacket("IIndexed", j) : DataOut.GetPacket("Strategy" + j.ToString());
              string methodType = xPacket.GetString("MethodType");
              if (string.Compare(methodType, "FR", true) == 0)
              {
                GridSummary.FontItalic = true;
                // Only the group name is drawn at 1.15 times the size, in italics. The size goes
                // back to 1.0 before the method name.
                GridSummary.FontSize = (int)(GridSummary.Font.Size * 1.15F);
                // Rows 2 to 5 of a block hold group name, fund description, method name and key
                // feature. The FR layout writes no fund description, but row 3 is still spanned so
                // the block stays aligned.
                GridSummary[indexedColumn[j], 2] = xPacket.GetString("GroupName");
                GridSummary.FontSize = (int)(GridSummary.Font.Size * 1.0F);
                GridSummary[indexedColumn[j], 4] = xPacket.GetString("MethodName");
                GridSummary[indexedColumn[j], 5] = "with " + xPacket.GetString("KeyFeatureSuffix");
                GridSummary.SetSpan(indexedColumn[j], 2, 3, 1);
                GridSummary.SetSpan(indexedColumn[j], 3, 3, 1);
                GridSummary.SetSpan(indexedColumn[j], 4, 3, 1);
                GridSummary.SetSpan(indexedColumn[j], 5, 3, 1);
                GridSummary.FontItalic = false;
                GridSummary[indexedColumn[j], 8] = table["GridSummaryPurchase"];
                GridSummary[indexedColumn[j], 9] = table["GridSummaryPayment"];
                GridSummary[indexedColumn[j] + 1, 8] = table["GridSummaryInterest"];
                GridSummary[indexedColumn[j] + 1, 9] = table["GridSummaryRate"];
                GridSummary[indexedColumn[j] + 2, 9] = table["GridSummaryValue"];
              }
              else
              {
                GridSummary.FontItalic = true;
                GridSummary.FontSize = (int)(GridSummary.Font.Size * 1.15F);
                GridSummary[indexedColumn[j], 2] = xPacket.GetString("GroupName");
                GridSummary.FontSize = (int)(GridSummary.Font.Size * 1.0F);
                GridSummary[indexedColumn[j], 3] = xPacket.GetString("FundDescription") + " " + xPacket.GetString("FundSuffix");
                GridSummary[indexedColumn[j], 4] = xPacket.GetString("MethodName");
                GridSummary[indexedColumn[j], 5] = "with " + xPacket.GetString("KeyFeatureSuffix");
                GridSummary.SetSpan(indexedColumn[j], 2, 4, 1);
                GridSummary.SetSpan(indexedColumn[j], 3, 4, 1);
                GridSummary.SetSpan(indexedColumn[j], 4, 4, 1);
                GridSummary.SetSpan(indexedColumn[j], 5, 4, 1);
                GridSummary.FontItalic = false;
                GridSummary[indexedColumn[j], 8] = table["GridSummaryPurchase"];
                GridSummary[indexedColumn[j], 9] = table["GridSummaryPayment"];
                // In the non-FR layout, column +1 is headed by the packet's FundIndex over a
                // "Change" line. This is the index change column filled from H in the data rows.
                GridSummary[indexedColumn[j] + 1, 8] = xPacket.GetString("FundIndex");
                GridSummary[indexedColumn[j] + 1, 9] = table["GridSummaryChange"];
                GridSummary[indexedColumn[j] + 2, 8] = table["GridSummaryInterest"];
                GridSummary[indexedColumn[j] + 2, 9] = table["GridSummaryRate"];
                GridSummary[indexedColumn[j] + 3, 9] = table["GridSummaryValue"];
              }              
            }
          }
          GridSummary[totalColumn, 9] = table["GridSummaryWithdrawal"];
          // Row 7 gives the income rider charge column a three-line heading.
          GridSummary[totalColumn + 1, 7] = table["GridSummaryIncome"];
          GridSummary[totalColumn + 1, 8] = table["GridSummaryRider"];
          GridSummary[totalColumn + 1, 9] = table["GridSummaryCharge"];
          GridSummary[totalColumn + 2, 8] = table["GridSummaryAccount"];
          GridSummary[totalColumn + 2, 9] = table["GridSummaryValue"];
          GridSummary[totalColumn + 3, 8] = table["GridSummarySurrender"];
          GridSummary[totalColumn + 3, 9] = table["GridSummaryValue"];
          GridSummary[totalColumn + 4, 8] = table["GridSummaryDeath"];
          GridSummary[totalColumn + 4, 9] = table["GridSummaryBenefit"];

          // Sizing
          GridSummary.HeadingSize = 9;
          GridSummary.YSize(1, GridSummary.YAuto(1));
          GridSummary.YSize(2, GridSummary.YAuto(2));
          GridSummary.YSize(3, GridSummary.YAuto(3));
          GridSummary.YSize(4, GridSummary.YAuto(4));
          GridSummary.YSize(5, GridSummary.YAuto(5));
          // Row 6 is left empty and given half the font height, as a spacer between the block
          // titles and the column headings.
          GridSummary.YSize(6, (int)(GridSummary.Font.Size * 0.5F));
          GridSummary.YSize(7, GridSummary.YAuto(7));
          GridSummary.YSize(8, GridSummary.YAuto(8));
          GridSummary.YSize(9, GridSummary.YAuto(9));

          // Set Anniversary Columns
          GridSummary.CellAlignX = 2;
          GridSummary.FontName = GridSummary.Font.Name;
          GridSummary.FontSize = (int)(GridSummary.Font.Size * 0.85F);
          GridSummary.FontBold = false;
          // precInvest sets the decimal places for the index change and rate cells of non-FR
          // strategies.
          int precInvest = 2;

          // Set Factor
          int ageInit = DataOut.GetInt32("AgeStart");
          int ageStop = DataOut.GetInt32("AgeStop");
          int ageEnd = DataOut.GetInt32("AgeExpire");

          // After ageStop, only these ages get rows: the ends of contract years 20 and 30, and age
          // 95. Example: ageInit 65 gives 84, 94 and 95.
          int[] ageShown = new int[3] { ageInit + 20 - 1, ageInit + 30 - 1, 95 };

          // Loop Extension
          int gridIndex = 0;
          // i is the age and also the index into every per-year DataOut and packet array. ageEnd
          // itself is excluded.
          for (int i = ageInit; i < ageEnd; i++)
          {
            // A row is written for every age before ageStop, for the ages in ageShown after it,
            // and for every age when IsDebug is set.
            if ((i < ageStop) || (Array.IndexOf(ageShown, i) != -1) || (IsDebug))
            {
              int gridPos = GridSummary.HeadingSize + 1 + gridIndex;
              // Each row at or after ageStop (outside debug) is preceded by a half-height spacer
              // row, which uses up one grid index. Example: ageInit 65, ageStop 75, ageEnd 96:
              // ages 65 to 74 fill rows 10 to 19, then spacer 20 and age 84 at 21, spacer 22 and
              // age 94 at 23, spacer 24 and age 95 at 25.
              if ((i >= ageStop) && (!IsDebug))
              {
                GridSummary.YSize(gridPos, (int)(GridSummary.Font.Size * 0.5F));
                gridIndex++;
                gridPos++;
              }
              // Contract year is 1 at ageInit, so age 65 with ageInit 65 is year 1.
              int year = i - ageInit + 1;
              GridSummary[1, gridPos] = year.ToString();
              GridSummary[2, gridPos] = i.ToString();              

              if (declaredColumn > 0)
              {
                decimal itemP = 0;
                decimal itemR = 0;
                decimal itemAV = 0;
                // Declared values come from the IDeclared packet in the Class 2 layout, and from
                // the ADP, IDR and IDAV arrays otherwise.
                if (isEfficient)
                {
                  Library.Packet xPacket = DataOut.GetPacket("IDeclared");
                  itemP = xPacket.GetDecimal("P", i);
                  itemR = xPacket.GetDecimal("R", i);
                  itemAV = xPacket.GetDecimal("AV", i);
                }
                else
                {
                  itemP = DataOut.GetDecimal("ADP", i);
                  itemR = DataOut.GetDecimal("IDR", i);
                  itemAV = DataOut.GetDecimal("IDAV", i);
                }
                // Money cells use SetReal with 0 decimals; the credited rate uses SetPercent with
                // 2.
                GridSummary[declaredColumn, gridPos] = Library.TextForm.SetReal(itemP, 0);
                GridSummary[declaredColumn + 1, gridPos] = Library.TextForm.SetPercent(itemR, 2);
                GridSummary[declaredColumn + 2, gridPos] = Library.TextForm.SetReal(itemAV, 0);
              }

              for (int j = 0; j < stratCount; j++)
              {
                if (indexedColumn[j] > 0)
                {
                  Library.Packet xPacket = (isEfficient) ? DataOut.GetPacket("IIndexed", j) : DataOut.GetPacket("Strategy" + j.ToString());
                  string methodType = xPacket.GetString("MethodType");
                  if (string.Compare(methodType, "FR", true) == 0)
                  {
                    decimal itemP = 0;
                    decimal itemR = 0;
                    decimal itemAV = 0;
                    if (isEfficient)
                    {
                      itemP = xPacket.GetDecimal("P", i);
                      itemR = xPacket.GetDecimal("R", i);
                      itemAV = xPacket.GetDecimal("AV", i);
                    }
                    else
                    {
                      string xStrat = j.ToString();
                      // Keys are built by inserting the strategy index, so strategy 0 reads
                      // "AI0P", "II0R" and "II0AV".
                      itemP = DataOut.GetDecimal("AI" + xStrat + "P", i);
                      itemR = DataOut.GetDecimal("II" + xStrat + "R", i);
                      itemAV = DataOut.GetDecimal("II" + xStrat + "AV", i);
                    }
                    GridSummary[indexedColumn[j], gridPos] = Library.TextForm.SetReal(itemP, 0);
                    GridSummary[indexedColumn[j] + 1, gridPos] = Library.TextForm.SetPercent(itemR, 2);
                    GridSummary[indexedColumn[j] + 2, gridPos] = Library.TextForm.SetReal(itemAV, 0);
                  }
                  else
                  {
                    decimal itemP = 0;
                    // itemS is read only from Class 2 packets. In the flat layout it stays false,
                    // so the rate cells always show numbers.
                    bool itemS = false;
                    decimal itemH = 0;
                    decimal itemR = 0;
                    decimal itemAV = 0;
                    if (isEfficient)
                    {
                      itemP = xPacket.GetDecimal("P", i);
                      itemS = xPacket.GetBoolean("S", i);
                      itemH = xPacket.GetDecimal("H", i);
                      itemR = xPacket.GetDecimal("R", i);
                      itemAV = xPacket.GetDecimal("AV", i);
                    }
                    else
                    {
                      string xStrat = j.ToString();
                      itemP = DataOut.GetDecimal("AI" + xStrat + "P", i);
                      itemH = DataOut.GetDecimal("II" + xStrat + "H", i);
                      itemR = DataOut.GetDecimal("II" + xStrat + "R", i);
                      itemAV = DataOut.GetDecimal("II" + xStrat + "AV", i);
                    }
                    GridSummary[indexedColumn[j], gridPos] = Library.TextForm.SetReal(itemP, 0);
                    // When S is set for that year, the index change and rate cells show symbolNA
                    // instead of numbers. Payment and value are still printed.
                    GridSummary[indexedColumn[j] + 1, gridPos] = (itemS) ? symbolNA : Library.TextForm.SetPercent(itemH, precInvest);
                    GridSummary[indexedColumn[j] + 2, gridPos] = (itemS) ? symbolNA : Library.TextForm.SetPercent(itemR, precInvest);
                    GridSummary[indexedColumn[j] + 3, gridPos] = Library.TextForm.SetReal(itemAV, 0);
                  }
                }
              }
              decimal itemW = 0;
              decimal itemC = 0;
              decimal itemTAV = 0;
              decimal itemTSV = 0;
              decimal itemDB = 0;
              if (isEfficient)
              {
                // Withdrawal is IW plus IRB in both layouts. The other four totals read different
                // keys depending on the layout.
                itemW = DataOut.GetDecimal("IW", i) + DataOut.GetDecimal("IRB", i);
                itemC = DataOut.GetDecimal("IRC", i);
                itemTAV = DataOut.GetDecimal("IAV", i);
                itemTSV = DataOut.GetDecimal("ISV", i);
                itemDB = DataOut.GetDecimal("IDB", i);
              }
              else
              {
                itemW = DataOut.GetDecimal("IW", i) + DataOut.GetDecimal("IRB", i);
                itemC = DataOut.GetDecimal("ICR", i);
                itemTAV = DataOut.GetDecimal("ITRV", i);
                itemTSV = DataOut.GetDecimal("ITSV", i);
                itemDB = DataOut.GetDecimal("ITDB", i);
              }
              GridSummary[totalColumn, gridPos] = Library.TextForm.SetReal(itemW, 0);
              GridSummary[totalColumn + 1, gridPos] = Library.TextForm.SetReal(itemC, 0);
              GridSummary[totalColumn + 2, gridPos] = Library.TextForm.SetReal(itemTAV, 0);
              GridSummary[totalColumn + 3, gridPos] = Library.TextForm.SetReal(itemTSV, 0);
              GridSummary[totalColumn + 4, gridPos] = Library.TextForm.SetReal(itemDB, 0);
              // Each data row's height is auto-fitted only after all its cells are filled.
              GridSummary.YSize(gridPos, GridSummary.YAuto(gridPos));
              gridIndex++;
            }
          }

          // Column widths are base widths scaled by the font factor: 46 and 32 for year and age,
          // 68 for money, 56 for rates. Example: a factor of 1.25 turns 68 into 85.
          float fontFactor = GetFontFactor(GetFontSize());
          GridSummary.XSize(1, (int)(46F * fontFactor));
          GridSummary.XSize(2, (int)(32F * fontFactor));
          if (declaredColumn > 0)
          {
            GridSummary.XSize(declaredColumn, (int)(68F * fontFactor));
            GridSummary.XSize(declaredColumn + 1, (int)(56F * fontFactor));
            GridSummary.XSize(declaredColumn + 2, (int)(68F * fontFactor));
          }
          for (int j = 0; j < stratCount; j++)
          {
            if (indexedColumn[j] > 0)
            {
              Library.Packet xPacket = (isEfficient) ? DataOut.GetPacket("IIndexed", j) : DataOut.GetPacket("Strategy" + j.ToString());
              string methodType = xPacket.GetString("MethodType");
              if (string.Compare(methodType, "FR", true) == 0)
              {
                GridSummary.XSize(indexedColumn[j], (int)(68F * fontFactor));
                GridSummary.XSize(indexedColumn[j] + 1, (int)(56F * fontFactor));
                GridSummary.XSize(indexedColumn[j] + 2, (int)(68F * fontFactor));
              }
              else
              {
                GridSummary.XSize(indexedColumn[j], (int)(68F * fontFactor));
                GridSummary.XSize(indexedColumn[j] + 1, (int)(56F * fontFactor));
                GridSummary.XSize(indexedColumn[j] + 2, (int)(56F * fontFactor));
                GridSummary.XSize(indexedColumn[j] + 3, (int)(68F * fontFactor));
              }
            }
          }
          GridSummary.XSize(totalColumn, (int)(68F * fontFactor));
          GridSummary.XSize(totalColumn + 1, (int)(68F * fontFactor));
          GridSummary.XSize(totalColumn + 2, (int)(68F * fontFactor));
          GridSummary.XSize(totalColumn + 3, (int)(68F * fontFactor));
          GridSummary.XSize(totalColumn + 4, (int)(68F * fontFactor));
          // Ends the suspension begun before the first edit.
          GridSummary.Resume();

          // The flag is set only after a full build. NoSummary clears it and resets the grid,
          // which forces a rebuild on the next call.
          ValidSummary = true;
        }
      }
      return ValidSummary;
    }

    // Graph
    private bool DoGraphMake()
    {
      // The graph is rebuilt only after NoGraphMake or a value change has cleared ValidGraphMake.
      if (!ValidGraphMake)
      {
        if (DoValue())
        {
          // Marks the quote as changed whenever the graph stage is rebuilt.
          QuoteDirty = true;

          // Redraw
          Application.DoEvents();

          // Display
          string graphName = RadioNameTagGet(ControlGraph());
          // An empty tag means no graph is selected. ValidGraphMake stays false, so DoGraphShow
          // also does nothing and the next call tries again.
          if (graphName.Length > 0)
          {
            bool graphFound = false;

            // Find
            foreach (Library.Graph xGraph in GraphList)
            {
              // Names match case-insensitively, and the first match in GraphList wins.
              if (string.Compare(graphName, xGraph.Name, true) == 0)
              {
                TheGraph = xGraph;
                graphFound = true;
                break;
              }
            }

            // Not Found
            if (!graphFound)
            {
              // An unknown name falls back to a blank Graph, so the stage still becomes valid and
              // shows that graph's description.
              TheGraph = new Library.Graph();
            }

            // Set
            LabelGraphText.Text = TheGraph.Description;
            ValidGraphMake = true;
          }
        }
      }
      return ValidGraphMake;
    }

    private bool DoGraphShow()
    {
      if (!ValidGraphShow)
      {
        // DoGraphMake runs first, and through it DoValue, so showing a graph never uses a stale
        // selection.
        if (DoGraphMake())
        {
          // Redraw
          Application.DoEvents();

          // Apply
          GraphDisplay(TheGraph);

          ValidGraphShow = true;
        }
      }
      return ValidGraphShow;
    }

    // Output
    private bool DoOutput()
    {
      // Output is built only after data values are valid. A failed check below leaves ValidOutput
      // false, so DoPreview fails too.
      if (!ValidOutput)
      {
        if (DoValue())
        {
          QuoteDirty = true;

          // Redraw
          Application.DoEvents();

          // Check
          bool validError = false;
          // Checks run in order, and the first empty required field throws. The print options are
          // pulled only when every check passes. The thrown Validation carries the control to
          // focus, and the catch uses that exception's FormTab to switch tabs.
          try
          {
            Library.StringTable table = GetStringTable();
            if (DataPerson.GetString("AgentName").Length == 0)
            {
              throw new Library.Validation(table["ValidAgentName"], TextAgentNameFirst);
            }
            // The agent number is required only when HasFireLight is set.
            if ((HasFireLight) && (DataPerson.GetString("AgentNumber").Length == 0))
            {
              throw new Library.Validation(table["ValidAgentNumber"], TextAgentNumber);
            }

            if (this.TabMain.TabPages.Contains(this.PageOwner))
            {
              // TestValue guards each check, so an owner field that is missing from DataIn passes.
              // Only a field that is present but empty fails.
              if ((DataIn.TestValue("OwnerName")) && (DataIn.GetString("OwnerName").Length == 0))
              {
                throw new Library.Validation(table["ValidOwnerName"], TextOwnerNameFirst);
              }
              if ((DataIn.TestValue("Own2Name")) && (DataIn.GetString("Own2Name").Length == 0))
              {
                throw new Library.Validation(table["ValidOwn2Name"], TextOwn2NameFirst);
              }
            }
            if (this.TabMain.TabPages.Contains(this.PageInsured))
            {
              // ClientName is checked both here and under the client page, each time with that
              // page's own message and control.
              if (DataPerson.GetString("ClientName").Length == 0)
              {
                throw new Library.Validation(table["ValidInsuredName"], TextInsuredNameFirst);
              }
              if ((DataIn.TestValue("Ins2Name")) && (DataIn.GetString("Ins2Name").Length == 0))
              {
                throw new Library.Validation(table["ValidIns2Name"], TextIns2NameFirst);
              }
            }

            if (this.TabMain.TabPages.Contains(this.PageClient))
            {
              if (DataPerson.GetString("ClientName").Length == 0)
              {
                throw new Library.Validation(table["ValidClientName"], TextClientNameFirst);
              }
            }

            // Pull Data
            PullDataOptPrint(false);
          }
          catch (Library.Validation xcpt)
          {
            // validError skips rendering, so TheCanvas is not filled and ValidOutput stays false.
            validError = true;
            TabMain.SelectedTab = xcpt.FormTab;
            xcpt.FormControl.Focus();
            Library.StringTable table = GetStringTable();
            string title = table["ValidHeading"];
            Library.MyMessageBox.Show(this, xcpt.Message, title, MessageBoxButtons.OK, MessageBoxIcon.Exclamation, GetFontFactor(GetFontSize()), GetLangElement());
          }

          // Render Page
          if (!validError)
          {
            // Drawing Commands
            TheCanvas.Reset();

            // Checks whether any page is to be rendered
            bool quoteCreate = false;
            // A quote is rendered only if at least one "Page..." option equals 1. Otherwise the
            // canvas stays reset, yet the stage still becomes valid.
            string[] keys = DataOptPrint.ListValue();
            foreach (string xName in keys)
            {
              if (xName.StartsWith("Page") && (DataOptPrint.GetInt32(xName) == 1))
              {
                quoteCreate = true;
                break;
              }
            }

            // Renders the Quote (to memory).
            if (quoteCreate)
            {
              this.Cursor = Cursors.WaitCursor;
              // In remote mode the quote is rendered through the service in JPEG form. Otherwise
              // the print object named by the profile's "ObjPrint" entry is loaded from RPath.
              // Both write into TheCanvas.
              if (p_mode == Library.ProxyMode.Remote)
              {
                // JPEG
                Library.ProdPrintLoad.Service(this, p_setup, ServiceURL, ServiceTimeout, ServiceGate, ServiceKey, ProdIndex, "JPEG", DataPerson, DataIn, DataOut, DataOptPrint, TheCanvas);
              }
              else
              {
                Library.ProdPrintLoad.Invoke(RPath, Profile.GetString("ObjPrint"), Profile, DataPerson, DataIn, DataOut, DataOptPrint, TheCanvas);
              }
              this.Cursor = null;
            }

            // Update Preview
            PullDataPreview(false);
            // The preview data is pulled before the flag is set, so DoPreview sees current values.
            ValidOutput = true;
          }
        }
      }
      return ValidOutput;
    }

    private bool DoPreview()
    {
      if (!ValidPreview)
      {
        if (DoOutput())
        {
          // Configure
          int printResolution = this.PreviewPrint.PixelPerInch((decimal)TheCanvas.PageMaxWidth / 1440);
          TheCanvas.DrawResolution = printResolution;

          // Load File
          this.Cursor = Cursors.WaitCursor;
          TheCanvas.ToPreview(this.PreviewPrint);
          this.Cursor = null;
          ValidPreview = true;
        }
      }
      return ValidPreview;
    }

    // Stages
    private void NoProdList()	// Change ControlConfig
    {
      // QuoteDirty is set even when the stage is already invalid. The Valid guard only stops a
      // second cascade down the chain.
      QuoteDirty = true;
      if (ValidProdList)
      {
        ValidProdList = false;
        NoProduct();
      }
    }
    private void NoProduct()	// Change ControlProduct
    {
      // Clearing the product cascades to NoValue, which invalidates every stage built from data.
      QuoteDirty = true;
      if (ValidProduct)
      {
        ValidProduct = false;
        NoValue();
      }
    }
    private void NoValue()	// Change ControlData
    {
      QuoteDirty = true;
      if (ValidValue)
      {
        ValidValue = false;
        // A value change fans out to three branches: the summary, the graph (and its display), and
        // the output (and its preview).
        NoSummary();
        NoGraphMake();
        NoOutput();
      }
    }
    private void NoSummary()	// Change Value
    {
      if (ValidSummary)
      {
        // Resets the grid so a stale summary isn't shown until DoSummary rebuilds it.
        ValidSummary = false;
        GridSummary.Reset();
      }
    }
    private void NoGraphMake()	// Options Changes
    {
      QuoteDirty = true;
      if (ValidGraphMake)
      {
        ValidGraphMake = false;
        // A blank graph replaces the old one so nothing stale is shown before DoGraphMake picks
        // again.
        TheGraph = new Library.Graph();
        NoGraphShow();
      }
    }
    private void NoGraphShow()
    {
      if (ValidGraphShow)
      {
        ValidGraphShow = false;
        GraphDisplay(null);
      }
    }
    private void NoOutput()
    {
      QuoteDirty = true;
      if (ValidOutput)
      {
        ValidOutput = false;
        // Empties the canvas, then drops the preview built from it.
        TheCanvas.Reset(string.Empty);
        NoPreview();
      }
    }
    private void NoPreview()
    {
      if (ValidPreview)
      {
        ValidPreview = false;
        // Clears the preview control so the old quote pages are no longer shown.
        PreviewPrint.Reset();
      }
    }

    // Url Substitution for LaunchWeb
    private string UrlSubstitute(string url)
    {
      // Each $ token is replaced with its URL-escaped value. string.Replace is case-sensitive, so
      // tokens must match exactly.
      url = url.Replace("$ProductName", Library.MyUrlEscape.Out(DataProduct.GetString("ProductName")));
      url = url.Replace("$ClientName", Library.MyUrlEscape.Out(DataPerson.GetString("ClientName")));
      string[] xGender = new string[2] { "Male", "Female" };
      // ClientSex indexes the two-item array directly, so only 0 or 1 is valid. Any other value
      // throws IndexOutOfRangeException.
      string gender = xGender[DataPerson.GetInt32("ClientSex")];
      url = url.Replace("$ClientSex", Library.MyUrlEscape.Out(gender));
      string dob = string.Empty;
      // A missing date of birth leaves the token replaced with an empty string. "d" formats the
      // date as a short date in the current culture.
      if (DataPerson.TestValue("ClientDOB"))
      {
        DateTime dt = DataPerson.GetDateTime("ClientDOB");
        dob = dt.ToString("d");
      }
      url = url.Replace("$ClientDOB", Library.MyUrlEscape.Out(dob));
      url = url.Replace("$ClientAge", Library.MyUrlEscape.Out(DataPerson.GetInt32("ClientAge").ToString()));
      url = url.Replace("$StateCode", Library.MyUrlEscape.Out(DataIn.GetString("PropStateCode")));
      url = url.Replace("$StateName", Library.MyUrlEscape.Out(DataIn.GetString("PropStateName")));
      string[] xPolicy = new string[2] { "No", "Yes" };
      // Type 0 maps to "No" and 1 to "Yes"; other values throw the same way as the gender lookup.
      string policy = xPolicy[DataIn.GetInt32("Type")];
      url = url.Replace("$PolicyType", Library.MyUrlEscape.Out(policy));
      url = url.Replace("$SinglePremium", Library.MyUrlEscape.Out(DataIn.GetDecimal("Premium").ToString()));
      return url;
    }

    // Grid Indexed Input
    private int GridInputTarget(int x, int y)
    {
      int target = -1;
      // Only cells in the grid's last column below the heading rows count. y becomes a zero-based
      // strategy row, with the declared row first unless NoDR is set. Example: with HeadingSize 2,
      // the declared row shown and three indexed strategies, y 3 to 6 give 0 to 3, and y 7 gives
      // -1.
      if ((x == GridStrategy.GridWidth) && (y > GridStrategy.HeadingSize))
      {
        y -= GridStrategy.HeadingSize + 1;
        int size = 0;
        if (!NoDR)
        {
          size += 1;
        }
        size += ListIndexed.Count;
        if (y < size)
        {
          target = y;
        }
      }
      return target;
    }

    private void GridInputOpen(int k)
    {
      // k is the same zero-based row index that GridInputTarget returns, so the box opens over
      // that strategy's percent cell.
      Library.Packet strategy = GetStrategy(k);
      // Compute Size
      int gridPosX = GridStrategy.GridWidth;
      int gridPosY = GridStrategy.HeadingSize + 1 + k;

      // BringIntoView scrolls the cell into sight and returns its top-left point. The rectangle is
      // then grown by one pixel on each side to cover the cell's borders.
      Point topLeft = GridStrategy.BringIntoView(gridPosX, gridPosY);
      Size bounds = Size.Empty;
      bounds.Width = GridStrategy.GetXSize(gridPosX);
      bounds.Height = GridStrategy.GetYSize(gridPosY);

      Rectangle xArea = new Rectangle(topLeft, bounds);
      xArea.Inflate(1, 1);

      // Create Control
      TextBox textInput = new PopupTextBox();

      textInput.Name = "input";
      // Each box gets its own Font object, which GridInputClose or GridInput_Leave disposes along
      // with the box.
      textInput.Font = new System.Drawing.Font(this.Font.Name, this.Font.Size, this.Font.Style, GraphicsUnit.Point);
      textInput.Tag = k;
      textInput.TabIndex = 0;
      // Hide from tab order
      textInput.TabStop = false;
      textInput.Location = new Point(xArea.X, xArea.Y);
      textInput.Size = xArea.Size;
      textInput.TextAlign = HorizontalAlignment.Right;
      // Shows the current percent with no decimals, selected so that typing replaces it.
      textInput.Text = Library.TextForm.SetPercent(strategy.GetDecimal("Percent"), 0);
      textInput.SelectAll();
      textInput.Leave += new EventHandler(GridInput_Leave);
      textInput.KeyDown += new KeyEventHandler(GridInput_KeyDown);

      // Added to the grid's Controls, so the location is in grid coordinates and the box draws
      // above the cells.
      GridStrategy.Controls.Add(textInput);
      textInput.BringToFront();
      textInput.Show();
      textInput.Focus();
    }

    private void GridInputClose()
    {
      // Close Any Input
      int count = GridStrategy.Controls.Count;
      // Walks backward and removes the first control named "input", then returns. Any second box
      // would be left in place.
      for (int j = count; j > 0; j--)
      {
        int i = j - 1;
        Control xControl = GridStrategy.Controls[i];
        if (string.Compare(xControl.Name, "input", true) == 0)
        {
          // The font is read before Dispose so it can still be freed afterward.
          System.Drawing.Font inputFont = xControl.Font;
          xControl.Hide();
          xControl.Dispose();
          inputFont.Dispose();
          GridStrategy.Controls.Remove(xControl);
          return;
        }
      }
    }

    private void GridInput_Leave(object sender, EventArgs e)
    {
      TextBox textInput = (TextBox)sender;
      // A null Tag means Escape cancelled the edit, so the box is removed without committing a
      // value.
      if ((textInput.Tag != null) && (textInput.Tag is int))
      {
        int k = (int)textInput.Tag;
        Library.Packet strategy = GetStrategy(k);
        // The value is clamped to 0 to 100, so "150" stores 100 and "-5" stores 0.
        decimal percent = System.Math.Max(0, System.Math.Min(100, Library.TextForm.GetDecimal(textInput.Text)));
        strategy["Percent"] = percent;
        // Totals are recomputed before NoValue invalidates every stage built on the old
        // percentages.
        ResolveTotal();
        NoValue();
      }
      textInput.Hide();
      if (textInput.Parent != null)
      {
        textInput.Parent.Controls.Remove(textInput);
      }
      // The font is captured before the box is disposed, and freed after it.
      System.Drawing.Font inputFont = textInput.Font;
      textInput.Dispose();
      inputFont.Dispose();
    }

    private void GridInput_KeyDown(object sender, KeyEventArgs e)
    {
      TextBox textInput = (TextBox)sender;
      switch (e.KeyCode)
      {
        case Keys.Tab:
          // Move focus
          if ((textInput.Tag != null) && (textInput.Tag is int))
          {
            int k = (int)textInput.Tag;
            // Opening the neighbouring box takes focus, so this box fires Leave, which commits its
            // value and removes it.
            if (e.Shift)
            {
              // Move onto previous control
              if (k > 0)
              {
                k--;
                GridInputOpen(k);
              }
              else
              {
                // Shift+Tab on the first row goes back to whichever type radio button is checked.
                if (RadioType1.Checked)
                {
                  RadioType1.Focus();
                }
                else
                {
                  RadioType0.Focus();
                }
              }
            }
            else
            {
              // The row count is worked out the same way as in GridInputTarget: one declared row
              // unless NoDR, plus the indexed strategies.
              int strategyCount = 0;
              if (!NoDR)
              {
                strategyCount++;
              }
              strategyCount += ListIndexed.Count;
              if (k < strategyCount - 1)
              {
                k++;
                GridInputOpen(k);
              }
              else
              {
                // Tab on the last row leaves the grid for the single-premium box.
                TextPremSingle.Focus();
              }
            }

          }
          else
          {
            textInput.Parent.Focus();
          }
          // Marked handled so the grid's own key handling does not also act on the key.
          e.Handled = true;
          break;
        case Keys.Return:
          // Giving focus to the grid fires Leave, which commits the value.
          textInput.Parent.Focus();
          e.Handled = true;
          break;
        case Keys.Escape:
          // Clearing Tag before moving focus makes GridInput_Leave skip the commit.
          textInput.Tag = null;
          textInput.Parent.Focus();
          e.Handled = true;
          break;
      }
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      // components is null when no container-owned components were created. base.Dispose runs in
      // both cases.
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }
  }
}

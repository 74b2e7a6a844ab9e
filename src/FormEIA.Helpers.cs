/*
 * Helper routines for the equity indexed annuity form that move the form's state into and out of
 * the option packets used for printing, previewing and graphing, and that drive its controls.
 * PullDataOptPrint and PullDataPreview copy checkbox choices, the canvas and the graph list into
 * DataOptPrint and DataPreview. PushDataPreview reads DataPreview back, reloading the canvas and
 * graphs through a temporary file, and then enables only the graph radio buttons whose tags match
 * the loaded graph names. Controls are grouped into ordered ArrayLists whose tags act as stored
 * values, so list order decides which button is the fallback choice. Graph layouts are kept as
 * Layout-plus-name tokens in Init, written by GraphDisplay and read when graphs are invoked or
 * printed, and ShowProduct rebuilds the product dropdown by screening each profile record, rerun
 * by the Event methods whenever lock_push is zero.
 */
namespace FormEIA {
    using System;
    using System.Drawing;
    using System.Resources;
    using System.Windows.Forms;
    using System.Collections;
    using System.IO;
    using System.Text;
    using System.Xml;

    using Library;

    /// <summary>Program display logic for "Equity Indexed Annuity".</summary>
    /// <remarks>Allows the user to generate an illustration
    ///    for an EIA optimizer policy.</remarks>

    public partial class FormEIA : ProdForm {

        //// ////////////////////////////////////////////////////////
        //// HELPER METHODS
        //// ////////////////////////////////////////////////////////

        /// <summary>Setup control data for transfering results to print center.</summary>
        /// <param name="mute">Show version or not.</param>
        void PullDataOptPrint(bool mute) {
            //data
            //  Packet
            //      PageCover
            //      PageGraph
            //      Layout[n]
            //      PageLedger
            //      PageOption
            //      PageIncome
            DataOptPrint.Reset();
            //cover page
            if (CheckPrintCover.Checked == true) {
                // Cover, ledger, graph and income flags are each written as 1 or 0 in both
                // branches after the Reset, so the print packet carries all four keys.
                DataOptPrint["PageCover"] = 1;
            } else {
                DataOptPrint["PageCover"] = 0;
            }
            //ledger pages
            if (CheckPrintLedger.Checked == true) {
                DataOptPrint["PageLedger"] = 1;
                //option page
                int income_mode = GetIncomeMode();
                // The option page is flagged only when ledger printing is on and GetIncomeMode
                // returns 1 or 2; any other mode, or an unchecked ledger box, leaves PageOption
                // unset after the Reset rather than writing 0.
                switch (income_mode) {
                case 1:
                case 2:
                    DataOptPrint["PageOption"] = 1;
                    break;
                }
            } else {
                DataOptPrint["PageLedger"] = 0;
            }
            //graph pages
            if (CheckPrintGraph.Checked == true) {
                DataOptPrint["PageGraph"] = 1;
                // GraphList in DataOut is a comma-separated list of graph names; for example "A,B"
                // copies the Init tokens LayoutA and LayoutB into the print packet under the same
                // keys, the tokens GraphDisplay stores when a graph leaves the screen.
                string graph_list = DataOut.GetString("GraphList");
                // Skipping an empty list matters because Split on an empty string returns one
                // empty element, which would copy a bare Layout key.
                if (graph_list.Length > 0) {
                    string[] name = graph_list.Split(new char[] { ',' });
                    foreach (string each in name) {
                        DataOptPrint["Layout" + each] = Init.GetString("Layout" + each);
                    }
                }
            } else {
                DataOptPrint["PageGraph"] = 0;
            }
            //income pages
            if (CheckPrintIncome.Checked == true) {
                DataOptPrint["PageIncome"] = 1;
            } else {
                DataOptPrint["PageIncome"] = 0;
            }
        }

        /// <summary>Setup the DataPreview packet with the current display.</summary>
        void PushDataPreview() {
            //data
            //  Packet
            //      %Graphs
            //          (image)
            //      %Canvas
            //          (image)
            switch (Mode) {
            // Only the two library modes exchange preview data; in any other mode the method
            // leaves the canvas and graph list untouched.
            case ProdFormMode.LibraryHome:
            case ProdFormMode.LibraryStrand:
                //read canvas
                string temp_file = System.IO.Path.GetTempFileName();
                TheCanvas.Reset();
                if (DataPreview.TestValue("Canvas") == true) {
                    Byte[] canvas_bits = DataPreview.GetFile("Canvas");
                    // An empty byte array is not written, leaving the canvas in its reset state.
                    if (canvas_bits.Length > 0) {
                        RawFile.Write(temp_file, canvas_bits);
                        // A canvas file that fails to load is ignored, so a missing or unreadable
                        // image gives a blank canvas instead of an exception.
                        try {
                            TheCanvas.Reset();
                            TheCanvas.FileIn(temp_file);
                        } catch {
                            //ignore "not found" errors
                        }
                        System.IO.File.Delete(temp_file);
                    }
                }
                //read graphs
                string graph_list = string.Empty;
                // GraphList is cleared before loading so graphs from an earlier preview don't
                // accumulate; graph_list collects the names of those that load, in array order.
                GraphList.Clear();
                if (DataPreview.TestArray("Graphs") == true) {
                    int count = DataPreview.SizeArray("Graphs");
                    for (int i = 0; i < count; i++) {
                        // Each Graphs element is read by its index, and empty elements are skipped
                        // without writing the temp file.
                        Byte[] graph_bits = DataPreview.GetFile("Graphs", i);
                        if (graph_bits.Length > 0) {
                            RawFile.Write(temp_file, graph_bits);
                            // A graph that fails to load is neither added to GraphList nor named,
                            // so its radio button ends up disabled below.
                            try {
                                Library.Graph one_graph = new Library.Graph();
                                one_graph.FileIn(temp_file);
                                GraphList.Add(one_graph);
                                if (graph_list.Length > 0) {
                                    graph_list += ",";
                                }
                                // Names are joined with commas, e.g. graphs named X then Y give
                                // "X,Y", which is split again below into the list of tags to
                                // enable.
                                graph_list += one_graph.Name;
                            } catch {
                                //ignore "not found" errors
                            }
                            System.IO.File.Delete(temp_file);
                        }
                    }
                }
                // Deleting again removes the file GetTempFileName created even when no canvas or
                // graph was written; File.Delete does not throw when the file is already gone.
                System.IO.File.Delete(temp_file);
                // An empty list stays a zero-length array instead of Split's single empty string,
                // so no radio button is matched by an empty tag.
                string[] graph_name = new string[0];
                if (graph_list.Length > 0) {
                    graph_name = graph_list.Split(new char[] { ',' });
                }
                // The graph buttons whose tags match a loaded name are enabled, and the current
                // choice is kept if it is still enabled, else the first enabled button is checked.
                RadioNameTagList(ControlGraph(), graph_name);
                break;
            }
        }

        /// <summary>Setup control data for previwing within this form.</summary>
        /// <param name="mute">Show version or not.</param>
        void PullDataPreview(bool mute) {
            //data
            //  Packet
            //      %Graphs
            //      %Canvas
            //      IsSigned
            switch (Mode) {
            // This reverses PushDataPreview: the canvas goes out as bytes under Canvas and each
            // graph as element k of the Graphs array, the same keys PushDataPreview reads back.
            case ProdFormMode.LibraryHome:
            case ProdFormMode.LibraryStrand:
                //empty preview
                DataPreview.Reset();
                //save the canvas
                string temp_file = System.IO.Path.GetTempFileName();
                // ImageType is set before FileOut so the canvas file, and thus the stored bytes,
                // are written as JPEG.
                TheCanvas.ImageType = "JPEG";
                TheCanvas.FileOut(temp_file);
                // The bytes are read into the packet before the temp file is deleted; the same
                // file name is then reused for each graph.
                DataPreview["Canvas"] = RawFile.Read(temp_file);
                System.IO.File.Delete(temp_file);
                //home office requires image validation
                DataPreview["IsSigned"] = IsSigned(TheCanvas);
                //save the graphs
                for (int count = GraphList.Count, k = 0; k < count; k++) {
                    Library.Graph one_graph = (Library.Graph)GraphList[k];
                    one_graph.FileOut(temp_file);
                    // Each graph's bytes land at index k, so PushDataPreview restores them in the
                    // same order and RadioNameTagList sees the same names.
                    DataPreview["Graphs", k] = RawFile.Read(temp_file);
                    System.IO.File.Delete(temp_file);
                }
                break;
            }
        }

        //// ////////////////////////////////////////////////////////
        //// OTHER HELPER METHODS
        //// ////////////////////////////////////////////////////////

        System.Collections.ArrayList RiderControl() {
            //build list of rider controls
            ArrayList control = new ArrayList();
            // This order is the order RadioSelectFirst scans, so RadioRiderOpt0 is the default
            // whenever it is enabled.
            control.Add(RadioRiderOpt0);
            control.Add(RadioRiderOpt1);
            control.Add(RadioRiderOpt2);
            return control;
        }

        /// <summary>Uncheck and disable rider checkboxes.</summary>
        /// <param name="control">RadioButton control set.</param>
        void RiderClear(ArrayList control) {
            // Clearing both Checked and Enabled leaves no rider selected; the buttons must be
            // enabled again before RadioSelectFirst or RadioNameTagSet can pick one, since both
            // pass over disabled buttons.
            for (int i = 0, count = control.Count; i < count; i++) {
                RadioButton one_radio = (RadioButton)control[i];
                one_radio.Checked = false;
                one_radio.Enabled = false;
            }
        }

        System.Collections.ArrayList AnnControl() {
            //build list of annual option controls
            ArrayList control = new ArrayList();
            // Nine annual option checkboxes, listed in the order CheckNameTagSet searches them by
            // tag.
            control.Add(CheckAnnOpt0);
            control.Add(CheckAnnOpt1);
            control.Add(CheckAnnOpt2);
            control.Add(CheckAnnOpt3);
            control.Add(CheckAnnOpt4);
            control.Add(CheckAnnOpt5);
            control.Add(CheckAnnOpt6);
            control.Add(CheckAnnOpt7);
            control.Add(CheckAnnOpt8);
            return control;
        }

        /// <summary>Uncheck and disable option checkboxes.</summary>
        /// <param name="control">CheckBox control set.</param>
        void AnnClear(ArrayList control) {
            //uncheck all
            for (int i = 0, count = control.Count; i < count; i++) {
                // Each box is unchecked and disabled; CheckNameTagSet will not check a disabled
                // box, so options must be enabled again before being set.
                CheckBox one_check = (CheckBox)control[i];
                one_check.Checked = false;
                one_check.Enabled = false;
            }
        }

        /// <summary>Find check control by name and check it.</summary>
        /// <param name="control">CheckBox control set.</param>
        /// <param name="tag">Control tag to find.</param>
        void CheckNameTagSet(ArrayList control, string tag) {
            for (int i = 0, count = control.Count; i < count; i++) {
                CheckBox one_check = (CheckBox)control[i];
                // Tags compare case-insensitively and the search stops at the first box whose tag
                // matches; if that box is disabled it stays unchecked and later boxes with the
                // same tag are not tried.
                if (string.Compare(tag, (string)one_check.Tag, true) == 0) {
                    if (one_check.Enabled == false) {
                        break;
                    }
                    one_check.Checked = true;
                    break;
                }
            }
        }

        /// <summary>Locate the first enabled control and check it.</summary>
        /// <param name="control">RadioButton control set.</param>
        void RadioSelectFirst(ArrayList control) {
            // Buttons are tried in list order, so the lowest-index enabled button wins; if none is
            // enabled nothing is checked and any existing check is left as it was.
            for (int i = 0, count = control.Count; i < count; i++) {
                RadioButton one_radio = (RadioButton)control[i];
                if (one_radio.Enabled == true) {
                    one_radio.Checked = true;
                    break;
                }
            }
        }

        /// <summary>Transfer radio control value from string.</summary>
        /// <param name="control">RadioButton control set.</param>
        /// <param name="tag">The control's tag that serves as the input value.</param>
        void RadioNameTagSet(ArrayList control, string tag) {
            bool mark_default = true;
            int count, i;
            count = control.Count;
            // An empty tag skips the search and goes straight to the first-enabled default.
            if (tag.Length > 0) {
                for (i = 0; i < count; i++) {
                    RadioButton one_radio = (RadioButton)control[i];
                    // Buttons whose Tag is not a string are never matched.
                    if (one_radio.Tag is string) {
                        if (string.Compare((string)one_radio.Tag, tag, true) == 0) {
                            // A matching but disabled button ends the search with mark_default
                            // still true, so the first enabled button is chosen instead; e.g. with
                            // tags A, B, C and only B and C enabled, asking for A checks B.
                            if (one_radio.Enabled == false) {
                                break;
                            }
                            one_radio.Checked = true;
                            mark_default = false;
                            break;
                        }
                    }
                }
            }
            if (mark_default == true) {
                RadioSelectFirst(control);
            }
        }

        /// <summary>Transfer radio control value to string.</summary>
        /// <param name="control">RadioButton control set.</param>
        string RadioNameTagGet(ArrayList control) {
            int i, count;
            string result = string.Empty;
            // Returns the Tag of the first checked button; the result is empty when no button is
            // checked or the checked one has a non-string Tag.
            for (count = control.Count, i = 0; i < count; i++) {
                RadioButton one_radio = (RadioButton)control[i];
                if (one_radio.Checked == true) {
                    if (one_radio.Tag is string == false) {
                        break;
                    }
                    result = (string)one_radio.Tag;
                    break;
                }
            }
            return result;
        }

        /// <summary>Set the members of a control to match the items in a list.</summary>
        /// <param name="control">RadioButton control set.</param>
        /// <param name="name">List of enabled controls.</param>
        void RadioNameTagList(ArrayList control, string[] name) {
            //save the current value
            string save_value = RadioNameTagGet(control);
            //enable only those on the provided list
            int i, j, count;
            // Every button is unchecked, then enabled only if its string Tag matches some entry of
            // name, ignoring case; an empty name array disables them all, after which the restore
            // step checks nothing.
            for (count = control.Count, j = 0; j < count; j++) {
                RadioButton one_radio = (RadioButton)control[j];
                one_radio.Checked = false;
                bool disable = true;
                if (one_radio.Tag is string) {
                    for (i = 0; i < name.Length; i++) {
                        if (string.Compare((string)one_radio.Tag, name[i], true) == 0) {
                            disable = false;
                            break;
                        }
                    }
                }
                // Disabled buttons are unchecked as well, so the saved value can only be restored
                // onto a button that stays enabled; otherwise RadioNameTagSet falls back to the
                // first enabled one.
                if (disable == true) {
                    one_radio.Enabled = false;
                    one_radio.Checked = false;
                } else {
                    one_radio.Enabled = true;
                }
            }
            //reset the current value
            RadioNameTagSet(control, save_value);
        }

        System.Collections.ArrayList ControlGraph() {
            //build list of graph controls
            ArrayList control = new ArrayList();
            // RadioGraph0 and RadioGraph1 are matched by tag against the graph names loaded in
            // PushDataPreview.
            control.Add(RadioGraph0);
            control.Add(RadioGraph1);
            return control;
        }

        /// <summary>Invoke the graph library DLL.</summary>
        /// <param name="the_graph">A graph object.</param>
        /// <param name="graph">A format name.</param>
        void GraphInvoke(Library.Graph the_graph, string graph) {
            // The graph options packet is rebuilt on each call from the format name, its layout
            // from the Init token Layout plus that name as saved by GraphDisplay, and theme 0.
            DataOptGraph.Reset();
            DataOptGraph["Graph"] = graph;
            DataOptGraph["Layout"] = Init.GetString("Layout" + graph);
            DataOptGraph["Theme"] = 0;
            // The wait cursor is shown for the length of the graph call and cleared afterwards.
            Cursor = Cursors.WaitCursor;
            // In Remote mode the graph comes from the web service using the service settings; any
            // other mode loads the graph object named by the profile's ObjGraph entry from RPath.
            // Both paths get the same person, input, output and option packets and fill the_graph.
            switch (p_mode) {
            case Library.ProxyMode.Remote:
                ProdGraphLoad.Service(this, p_setup, ServiceURL, ServiceTimeout, ServiceGate, ServiceKey, ProdIndex, DataPerson, DataIn, DataOut, DataOptGraph, the_graph);
                break;
            default:
                ProdGraphLoad.Invoke(RPath, Profile.GetString("ObjGraph")
                    , Profile, DataPerson, DataIn, DataOut, DataOptGraph, the_graph);
                break;
            }
            Cursor = null;
        }

        /// <summary>Display a graph object.</summary>
        /// <param name="the_graph">A graph object.</param>
        void GraphDisplay(Library.Graph the_graph) {
            //save the layout name
            Library.Graph last_graph = PreviewGraph.TheGraph;
            // Before the preview switches, the layout of the graph now on screen is stored under
            // Layout plus its name, so a later GraphInvoke or print packet for that graph picks up
            // the user's layout; absent or unnamed graphs are not saved.
            if (last_graph != null && last_graph.Name.Length > 0) {
                Init.TokenSet("Layout" + last_graph.Name, last_graph.Layout);
            }
            //set the display
            PreviewGraph.TheGraph = the_graph;
        }

        /// <summary>Show owner payment array.</summary>
        void ShowArrayMP() {
            //handle 100+ issue
            int last = AgeExpire;
            // When premiums run for a limited number of years, payments end at AgeStart +
            // YearsPrem if that comes before AgeExpire; e.g. AgeStart 60, YearsPrem 10 and
            // AgeExpire 100 give last = 70.
            if (YearsPrem > 0) {
                last = Math.Min(last, AgeStart + YearsPrem);
            }
            //fill the array before the first age and from the last age
            int i;
            // Entries before AgeStart copy the first-year value and entries from last onward copy
            // the value at last - 1, so in the example indexes 70 and up repeat MP[69]; this
            // padding lets the constant test below scan the whole array.
            for (i = 0; i < AgeStart; i++) {
                MP[i] = MP[AgeStart];
            }
            for (i = last; i < MP.Length; i++) {
                MP[i] = MP[last - 1];
            }
            //test for constants
            bool varies = false;
            // Any entry that differs from MP[0] marks the schedule as varying.
            decimal probe = MP[0];
            for (i = 0; i < MP.Length; i++) {
                if (probe != MP[i]) {
                    varies = true;
                    break;
                }
            }
            //display
            if (varies == true) {
                // A varying schedule can't be shown in one field, so the box shows the MustView
                // text and is disabled; a constant one shows as a dollar amount with two decimals
                // and stays editable.
                TextPremFlexible.Text = GetStringTable()["MustView"];
                TextPremFlexible.Enabled = false;
            } else {
                TextPremFlexible.Text = TextForm.SetDollar(probe, 2);
                TextPremFlexible.Enabled = true;
            }
            // IncomeSetup runs after the premium display is updated, as it does at the end of
            // ShowArrayMW.
            IncomeSetup();
        }

        /// <summary>Show withdraw amount array.</summary>
        void ShowArrayMW() {
            // Both withdrawal fields start empty and disabled; only the one matching the
            // withdrawal type is refilled below.
            TextWithAmount.Text = string.Empty;
            TextWithAmount.Enabled = false;
            TextWithRate.Text = string.Empty;
            TextWithRate.Enabled = false;
            int i;
            // Padding uses AgeExpire directly, unlike ShowArrayMP: values before AgeStart copy
            // MW[AgeStart] and values from AgeExpire on copy MW[AgeExpire - 1].
            for (i = 0; i < AgeStart; i++) {
                MW[i] = MW[AgeStart];
            }
            for (i = AgeExpire; i < MW.Length; i++) {
                MW[i] = MW[AgeExpire - 1];
            }
            // Interest, Free and RMD types, any other type, or no selection leave both fields
            // blank and disabled.
            object with_type = DropPull(DropWithType);
            if (with_type != null) {
                switch (with_type.ToString()) {
                case "Interest":
                case "Free":
                case "RMD":
                    break;
                case "Amount":
                    bool amount_varies = false;
                    decimal amount = MW[0];
                    for (i = 0; i < MW.Length; i++) {
                        if (amount != MW[i]) {
                            amount_varies = true;
                            break;
                        }
                    }
                    // A varying amount shows MustView but keeps the field disabled; a constant one
                    // enables it and shows the amount in dollars with two decimals.
                    if (amount_varies == true) {
                        TextWithAmount.Text = GetStringTable()["MustView"];
                        break;
                    }
                    TextWithAmount.Enabled = true;
                    TextWithAmount.Text = TextForm.SetDollar(amount, 2);
                    break;
                case "Rate":
                    bool rate_varies = false;
                    decimal rate = MW[0];
                    for (i = 0; i < MW.Length; i++) {
                        if (rate != MW[i]) {
                            rate_varies = true;
                            break;
                        }
                    }
                    // Rates follow the same rule, a constant rate shown as a percent with two
                    // decimals.
                    if (rate_varies == true) {
                        TextWithRate.Text = GetStringTable()["MustView"];
                        break;
                    }
                    TextWithRate.Enabled = true;
                    TextWithRate.Text = TextForm.SetPercent(rate, 2);
                    break;
                default:
                    break;
                }
            }
            IncomeSetup();
        }

        /// <summary>Return font size.</summary>
        int GetFontSize() {
            return font_size;
        }

        float GetFontFactor(int f_size) {
            // Converts a font size setting into the scale factor used by ResolveSizer and
            // DrawStrategy.
            return Library.FontSize.Factor(f_size);
        }

        Library.StringTable GetStringTable() {
            return lang_table;
        }

        System.Xml.XmlElement GetLangElement() {
            return lang_document.DocumentElement;
        }

        /// <summary>Set and update the font size.</summary>
        /// <param name="f_size">The size of the font.</param>
        void FontSizeChange(int f_size) {
            // font_size is set first because FontSizeMenu and ResolveSizer both read it; the
            // choice is then saved to Init under FontSize.
            font_size = f_size;
            FontSizeMenu();
            ResolveSizer();
            Init.TokenSet("FontSize", font_size);
        }

        /// <summary>Display the font size menu.</summary>
        void FontSizeMenu() {
            // font_size is used as a zero-based index into the size menu: item k is checked
            // exactly when k equals font_size. The cast throws if an item is not a
            // ToolStripMenuItem.
            for (int count = MainViewSize.DropDown.Items.Count, k = 0; k < count; k++) {
                bool check = false;
                if (k == font_size) {
                    check = true;
                }
                ((ToolStripMenuItem)MainViewSize.DropDown.Items[k]).Checked = check;
            }
        }

        bool IsSigned(Library.Canvas the_canvas) {
            bool result = false;
            // True only when the canvas has a signature capture named Client whose signed flag is
            // set; a missing capture counts as unsigned.
            if (the_canvas.HasSigCap("Client") == true) {
                Library.CanvasSigCap one_sigcap = the_canvas.GetSigCap("Client");
                if (one_sigcap.signed == true) {
                    result = true;
                }
            }
            return result;
        }

        void ResolveSizer() {
            // The same factor scales the sizer's controls and the form's minimum size.
            float factor = GetFontFactor(GetFontSize());
            TheSizer.Update(factor);
            TheSizer.FormMin(factor);
        }

        bool DoInternetUpdate(System.Windows.Forms.Form the_parent) {
            bool result = false;
            try {
                // The result is true only if AppUpdate.Invoke returns without throwing; any
                // exception is shown through AppUpdateErr with its message and yields false.
                AppUpdate.Invoke(the_parent, GetLangElement(), p_setup, ServiceURL, ServiceTimeout, ServiceGate, ServiceKey, UpdateBuild, this.RPath);
                result = true;
            } catch (Exception exp) {
                Library.AppUpdateErr the_form = new Library.AppUpdateErr();
                the_form.Message(the_parent, exp.Message);
            }
            return result;
        }

        /// <summary>Show or hide certain controls.</summary>
        void ResolveHomeOffice() {
            bool is_visible = false;
            switch (Mode) {
            case ProdFormMode.LibraryHome:
            case ProdFormMode.LibraryStrand:
                // CanFireLight 1 shows the FireLight box in library modes, -1 shows it there only
                // for home office users, and any other value hides it.
                if (CanFireLight == 1 || (CanFireLight == -1 && IsHomeOffice)) {
                    is_visible = true;
                }
                break;
            }
            if (is_visible == true) {
                CheckFireLight.Visible = true;
                CheckFireLight.Enabled = true;
            } else {
                // Hiding also unchecks the box, so a FireLight choice cannot stay set while it is
                // out of view.
                CheckFireLight.Checked = false;
                CheckFireLight.Enabled = false;
                CheckFireLight.Visible = false;
            }
            if (this.IsHomeOffice == true) {
                string form_name = "SolutionForm";
                if (File.Exists(RPath + form_name + ".dll") == true) {
                    PanelSolution.Enabled = false;
                    PanelSolution.Visible = false;
                } else {
                    PanelSolution.Enabled = false;
                    PanelSolution.Visible = false;
                }
            } else {
                PanelSolution.Enabled = false;
                PanelSolution.Visible = false;
            }
            // The inherited panel is shown and usable only for home office users.
            if (this.IsHomeOffice == true) {
                PanelInherited.Enabled = true;
                PanelInherited.Visible = true;
            } else {
                PanelInherited.Enabled = false;
                PanelInherited.Visible = false;
            }
        }

        void ResolveDebug() {
            // nothing required
        }

        //// ////////////////////////////////////////////////////////
        //// LAYOUT METHODS
        //// ////////////////////////////////////////////////////////

        /// <summary>Populate the strategy grid.</summary>
        void DrawStrategy() {
            // Cells are addressed as [column, row] from 1: column 1 holds group names, column 2
            // strategy names and column 3 percentages.
            GridStrategy.Reset();
            Library.StringTable table = GetStringTable();
            GridStrategy.Suspend();
            GridStrategy.CanScrollV = true;
            GridStrategy.CanScrollH = false;
            //column 1 = strategy name & product
            GridStrategy.FontName = GridStrategy.Font.Name;
            // The heading cell uses a font 1.75 times the grid font, truncated to an int.
            GridStrategy.FontSize = (int)(GridStrategy.Font.Size * 1.75F);
            GridStrategy.FontBold = false;
            GridStrategy.CellAlignX = 1;
            GridStrategy.CellAlignY = 1;
            GridStrategy[1, 1] = table["GridStrategyHead"];
            GridStrategy.SetSpan(1, 1, 2, 3);
            //column 2 = headers
            GridStrategy.CellAlignY = 0;
            GridStrategy.FontName = GridStrategy.Font.Name;
            GridStrategy.FontSize = (int)(GridStrategy.Font.Size * 1.0F);
            GridStrategy.FontBold = true;
            GridStrategy.CellAlignX = 1;
            // Column 3 holds the percent label in row 1, the total label in row 2 and a formatted
            // zero percent in row 3.
            GridStrategy[3, 1] = table["GridStrategyPercent"];
            GridStrategy[3, 2] = table["GridStrategyTotal"];
            GridStrategy[3, 3] = TextForm.SetPercent(0, 0);
            GridStrategy.YSize(1, GridStrategy.YAuto(1));
            GridStrategy.YSize(2, GridStrategy.YAuto(2));
            GridStrategy.YSize(3, GridStrategy.YAuto(3));
            // Three heading rows, so data rows begin at row 4.
            GridStrategy.HeadingSize = 3;
            GridStrategy.FontName = GridStrategy.Font.Name;
            GridStrategy.FontSize = (int)(GridStrategy.Font.Size * 1.0F);
            GridStrategy.FontBold = false;
            int row_num = GridStrategy.HeadingSize + 1;
            // Unless NoDR is set, the DataDeclared strategy takes the first data row, ahead of the
            // indexed strategies.
            if (this.NoDR == false) {
                GridStrategy.CellAlignX = 0;
                GridStrategy[1, row_num] = DataDeclared.GetString("GroupName");
                GridStrategy[2, row_num] = DataDeclared.GetString("TheName");
                GridStrategy.CellAlignX = 2;
                GridStrategy[3, row_num] = TextForm.SetPercent(0, 0);
                // Data rows are 1.2 times their auto height, truncated to an int.
                GridStrategy.YSize(row_num, (int)(GridStrategy.YAuto(row_num) * 1.2F));
                row_num++;
            }
            // Each packet in ListIndexed gets one row in list order, its percent cell shown as
            // zero.
            for (int count = ListIndexed.Count, k = 0; k < count; k++) {
                Packet one_strategy = (Packet)ListIndexed[k];
                GridStrategy.CellAlignX = 0;
                GridStrategy[1, row_num] = one_strategy.GetString("GroupName");
                GridStrategy[2, row_num] = one_strategy.GetString("TheName");
                GridStrategy.CellAlignX = 2;
                GridStrategy[3, row_num] = TextForm.SetPercent(0, 0);
                GridStrategy.YSize(row_num, (int)(GridStrategy.YAuto(row_num) * 1.2F));
                row_num++;
            }
            //headings
            float factor = GetFontFactor(GetFontSize());
            // Widths scale by the font factor: the group column gets its auto width plus 8 when
            // non-zero, the name column the rest of 432, and the percent column 68; e.g. at factor
            // 1 with an auto width of 100 the columns are 108, 324 and 68.
            int x_present = (int)(432 * factor);    // counting scrollbars
            int x_tag = GridStrategy.XAuto(1); if (x_tag > 0) x_tag += (int)(8 * factor);
            int x_inner = x_present - x_tag;
            GridStrategy.XSize(1, x_tag);
            GridStrategy.XSize(2, x_inner);
            int x_val = (int)(68 * factor);
            GridStrategy.XSize(3, x_val);
            // Resume follows all the cell and size changes made while suspended, and ResolveTotal
            // runs only after the grid is complete.
            GridStrategy.Resume();
            ResolveTotal();
        }

        /// <summary>Event method, used when agent group is changed.</summary>
        void EventNewIsHome() {
            //update fields affected by a new product mix
            if (lock_push == 0) {
                // A change of agent group refills the group dropdown before rebuilding the
                // products; this and the other event methods do nothing while lock_push is
                // nonzero.
                DropFillGroup(DropAgentGroup);
                this.ShowProduct();
            }
        }

        /// <summary>Event method, used when agent is changed.</summary>
        void EventNewAgent() {
            //update fields affected by a new product mix
            if (lock_push == 0) {
                this.ShowProduct();
            }
        }

        /// <summary>Event method, used when firelight flag is changed.</summary>
        void EventNewFireLight() {
            //update fields affected by a new product mix
            if (lock_push == 0) {
                this.ShowProduct();
            }
        }

        /// <summary>Event method, used when client age changes.</summary>
        void EventNewAge() {
            //update fields affected by a new product mix
            if (lock_push == 0) {
                this.ShowProduct();
            }
        }

        /// <summary>Event method, used when client's state changes.</summary>
        void EventNewState() {
            //update fields affected by a new product mix
            if (lock_push == 0) {
                this.ShowProduct();
            }
        }

        /// <summary>Filter profile with list, returning TRUE if any match.</summary>
        /// <param name="f_list">Listed values to keep.</param>
        bool FilterByList(string[] f_list) {
            bool pass_any = false;
            // ListRecord is taken once before any drops, so removing records inside the loop does
            // not change the array being walked.
            string[] record = Profile.ListRecord(string.Empty);
            for (int count = record.Length, k = 0; k < count; k++) {
                string prod_index = Profile.GetString(record[k] + ".Index");
                bool match = false;
                foreach (string scan in f_list) {
                    // Matching is whole and case-insensitive against each record's Index; records
                    // with no match are removed from Profile, so an empty f_list removes every
                    // record and returns false.
                    if (string.Compare(scan, prod_index, true) == 0) {
                        match = true;
                        break;
                    }
                }
                if (match == true) {
                    pass_any = true;
                } else {
                    Profile.DropRecord(record[k]);
                }
            }
            return pass_any;
        }

        /// <summary>Show the date specific product options.</summary>
        void ShowProduct() {
            //state-specific refinement, agent group and operating mode
            int j, k;
            string state_prefix = "StateSpecific(" + TheState.StateCode + ").";
            string prefix;
            //
            string prod_index = string.Empty;
            // The selected product's index is saved before the dropdown is cleared so it can be
            // passed to FindProduct after the rebuild.
            if (DropProduct.SelectedIndex != -1) {
                prod_index = ((ProductItem)DropProduct.SelectedItem).ProdIndex;
            }
            DropProduct.Items.Clear();
            //
            Profile = new Library.ProdProfile();
            Profile.MarkupIn(master_profile, "Profile");
            //locate special agent group
            Packet agent_group = null;
            // When AgentGroup entries exist, agent_group is an empty packet unless one has a
            // GroupCode equal to TheGroup ignoring case, so the per-product agent-group check
            // below still runs against it.
            if (Profile.Global.TestArray("AgentGroup") == true) {
                agent_group = new Packet();
                j = Profile.Global.SizeArray("AgentGroup");
                for (k = 0; k < j; k++) {
                    Packet next_group = Profile.Global.GetPacket("AgentGroup", k);
                    if (string.Compare(TheGroup, next_group.GetString("GroupCode"), true) == 0) {
                        agent_group = next_group;
                        break;
                    }
                }
            }
            //step through records
            DateTime this_moment = System.DateTime.Today;
            // Root is cleared to list all records, then set to each record in turn so the relative
            // keys below read that product; the old root is restored once the loop ends.
            string old_root = Profile.Root;
            Profile.Root = string.Empty;
            string[] record = Profile.ListRecord(string.Empty);
            j = record.Length;
            for (k = 0; k < j; k++) {
                Profile.Root = record[k];
                string prod_class = Profile.GetString("Class");
                // Only EIA class products of type SPDA or FPDA are considered; each rule that
                // follows can clear pass, and all are evaluated even after one fails.
                if (string.Compare(prod_class, "EIA", true) == 0) {
                    string prod_type = Profile.GetString("Type");
                    if (string.Compare(prod_type, "SPDA", true) == 0 || string.Compare(prod_type, "FPDA", true) == 0) {
                        bool pass = true;
                        //home office only
                        bool home_office_only = Profile.GetBoolean("HomeOfficeOnly");
                        if (home_office_only == true && this.IsHomeOffice == false) {
                            pass = false;
                        }
                        //screen out dates
                        object date_on = Profile.GetData("DateOn");
                        object date_off = Profile.GetData("DateOff");
                        //screen by this moment, and date-on/date-off
                        if (date_on is DateTime && this_moment >= (DateTime)date_on) {
                            if (date_off is DateTime && this_moment >= (DateTime)date_off) {
                                pass = false;
                            }
                        } else {
                            pass = false;
                        }
                        //screen by product state table
                        if (Profile.GetInt32("State()." + TheState.StateCode) == 0) {
                            pass = false;
                        }
                        //screend by state specific values for filters, etc
                        prefix = state_prefix;
                        // The state-specific age block is used only if it has an Age().Root entry;
                        // otherwise the general Age() settings apply.
                        if (Profile.Exists(prefix + "Age().Root") == false) {
                            prefix = string.Empty;
                        }
                        //screen by product issue age
                        int age_sel = Profile.GetInt32(prefix + "Age().Mode");
                        int look_age;
                        // Age mode 1 tests the nearest age and any other mode the last-birthday
                        // age; the IssueMin and IssueMax bounds are inclusive.
                        switch (age_sel) {
                        case 1:
                            look_age = TheAge.AgeNearest;
                            break;
                        default:
                            look_age = TheAge.AgeLast;
                            break;
                        }
                        if (look_age < Profile.GetInt32(prefix + "Age().IssueMin") || look_age > Profile.GetInt32(prefix + "Age().IssueMax")) {
                            pass = false;
                        }
                        //screen by agency number
                        string filter_agency_on = Profile.GetString("FilterAgencyOn");
                        string filter_agency_off = Profile.GetString("FilterAgencyOff");
                        // Agency lists are semicolon-separated prefixes; the agency and each entry
                        // are normalized with Class01 and matched by a case-insensitive
                        // StartsWith. FilterAgencyOn requires some entry to match, and
                        // FilterAgencyOff excludes the product when any entry matches.
                        if (filter_agency_on.Length > 0) {
                            string filter_agency = GenNormalize.Filter(this.TheAgency, GenNormalizeChar.Class01);
                            bool pass_agency = false;
                            foreach (string scan in filter_agency_on.Split(new char[] { ';' })) {
                                string test_scan = GenNormalize.Filter(scan, GenNormalizeChar.Class01);
                                if (filter_agency.StartsWith(test_scan, true, System.Globalization.CultureInfo.CurrentCulture) == true) {
                                    pass_agency = true;
                                    break;
                                }
                            }
                            if (pass_agency == false) {
                                pass = false;
                            }
                        }
                        if (filter_agency_off.Length > 0) {
                            string filter_agency = GenNormalize.Filter(this.TheAgency, GenNormalizeChar.Class01);
                            bool pass_agency = false;
                            foreach (string scan in filter_agency_off.Split(new char[] { ';' })) {
                                string test_scan = GenNormalize.Filter(scan, GenNormalizeChar.Class01);
                                if (filter_agency.StartsWith(test_scan, true, System.Globalization.CultureInfo.CurrentCulture) == true) {
                                    pass_agency = true;
                                    break;
                                }
                            }
                            if (pass_agency == true) {
                                pass = false;
                            }
                        }
                        //check selling group screen on
                        string filter_group_on = Profile.GetString("FilterGroupOn");
                        // Group lists are also semicolon-separated but compared whole and
                        // case-insensitively after trimming each entry; FilterGroupOn requires
                        // TheGroup to be listed and FilterGroupOff excludes it when listed.
                        if (filter_group_on.Length > 0) {
                            string filter_group = this.TheGroup;
                            bool pass_group = false;
                            foreach (string scan in filter_group_on.Split(new char[] { ';' })) {
                                string test_scan = scan.Trim();
                                if (string.Compare(filter_group, test_scan, true) == 0) {
                                    pass_group = true;
                                    break;
                                }
                            }
                            if (pass_group == false) {
                                pass = false;
                            }
                        }
                        //check selling group screen off
                        string filter_group_off = Profile.GetString("FilterGroupOff");
                        if (filter_group_off.Length > 0) {
                            string filter_group = this.TheGroup;
                            bool pass_group = false;
                            foreach (string scan in filter_group_off.Split(new char[] { ';' })) {
                                string test_scan = scan.Trim();
                                if (string.Compare(filter_group, test_scan, true) == 0) {
                                    pass_group = true;
                                    break;
                                }
                            }
                            if (pass_group == true) {
                                pass = false;
                            }
                        }
                        //check agent-group special selling group screen on
                        if (agent_group != null) {
                            string agent_key = Profile.GetString("Index");
                            if (agent_group.GetBoolean(agent_key) == false) {
                                pass = false;
                            }
                        }
                        //check the firelight flag
                        if (this.HasFireLight == true) {
                            if (Profile.GetBoolean("CanFireLight") == false) {
                                pass = false;
                            }
                        }
                        //option objects
                        if (pass == true) {
                            // If the record has an AltObj block enabled for the client's state,
                            // its calculation, graph and print objects and its rate and text files
                            // replace the record's own entries in this Profile copy.
                            if (
                                Profile.Exists("AltObj().Root") == true
                                && Profile.GetBoolean("AltObj().State()." + TheState.StateCode) == true
                            ) { 
                                Profile.SetData("ObjCalc", Profile.GetString("AltObj().ObjCalc"));
                                Profile.SetData("ObjGraph", Profile.GetString("AltObj().ObjGraph"));
                                Profile.SetData("ObjPrint", Profile.GetString("AltObj().ObjPrint"));
                                Profile.SetData("FileRate", Profile.GetString("AltObj().FileRate"));
                                Profile.SetData("FileText", Profile.GetString("AltObj().FileText"));
                            }
                            // The dropdown shows the name with [SM] removed, paired with the
                            // product index.
                            DropProduct.Items.Add(new ProductItem(Profile.GetString("Name").Replace("[SM]", string.Empty), Profile.GetString("Index")));
                        }
                    }
                }
            }
            Profile.Root = old_root;
            //
            DrawProduct();
            // DrawProduct runs on the rebuilt list first; the index saved above is then passed to
            // FindProduct, empty when nothing was selected.
            FindProduct(prod_index);
        }

    }
}

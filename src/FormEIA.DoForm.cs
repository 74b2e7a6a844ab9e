/*
 * Sets up and runs the product input form as a modal dialog. DoForm loads saved settings, the
 * state list, the font size and beta markup, and then runs an update test that differs by mode. It
 * then lays out the controls, loads product profiles and filters them, imports the caller's
 * packets and shows the dialog; on OK it copies the edited data back into the caller's objects.
 * The local result steers the flow: None lets setup continue, while Ignore or Cancel from the
 * update test skips setup and the dialog. The event handlers below mostly call NoValue on each
 * edit, guard closing through the store or output step, and toggle home-office and debug modes
 * from the keyboard.
 */
using System;
using System.IO;
using System.Xml;
using System.Data;
using System.Text;
using System.Collections;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Library;

namespace FormEIA {
/// <summary>
/// A form designed to solicit input data in order to calculate
/// a performace curve for a product and produce a sales presentation.
/// </summary>
public partial class FormEIA : ProdForm {
///----- DOES A FORM OF THE PRODUCT -----///

public override DialogResult DoForm(Form the_parent, ProdFormMode the_mode,
    Packet data_product, Packet data_describe, Packet data_person,
    Packet data_in, Packet data_out, Packet data_optprint,
    Canvas my_canvas, ArrayList my_graphs, InitFile init_parent,
    ProxySetup proxy_setup, StateList the_states) {
// Stays None while setup may go on; the update paths below may set Ignore or Cancel, which skips
// all setup and ShowDialog, leaving only the closing NoValue and the settings save.
DialogResult result = DialogResult.None;
// The parent is hidden only when its Tag is the string "Splash", compared ignoring case; any other
// parent stays visible behind the dialog.
if (the_parent.Tag is string && String.Compare((string)the_parent.Tag, "Splash", true) == 0) {
  the_parent.Visible = false;
  }
Mode = the_mode;
Init.Parent = init_parent;
IPath = WorkPath.FolderBuild(WorkPathType.Regional, ServiceGate, UpdateBuild);
IName = "FormEIA.Init";
// The folder is created here so that the settings save at the end of DoForm can write into it; a
// failed load is swallowed and leaves Init as it stood.
Directory.CreateDirectory(IPath); 
try {Init.FileLoad(IPath + IName);} catch {}
ResLoad loader = new ResLoad();

// The caller's proxy setup is used when given; otherwise a new default one is made for the update
// and service calls.
if (proxy_setup == null) {
	p_setup = new ProxySetup();
	} else {
	p_setup = proxy_setup;
	}
// With no list from the caller, a new one is built and its override is read from resources; a
// failed override keeps the plain list, and the default state is set after the override either
// way.
if (the_states == null) {
  s_list = new StateList();
  try {
	InitFile f = new InitFile();
	f.FileText(loader.LoadString(RName + "|StateList.Init"));
	s_list.Override(f);
	} catch {}
  s_list.Default = DefaultState;
} else {s_list = the_states;
  }
// Compact mode asks the host through DoAction and keeps the start-up size unless an int comes
// back; other modes use the saved FontSize, validated, and build the size menu.
font_size = FontSize.StartUp(this.MinimumSize);
if (Mode == ProdFormMode.Compact) {
  if (DoAction != null) {
	object val = DoAction("GetFontSize");
	if (val is int) {font_size = (int)val;}
	}
} else {
  if (Init.Exists("FontSize")) {
	font_size = FontSize.Validate(Init.GetInt32("FontSize"));
	}
  FontSizeMenu();
  }

// Cleared on each call and refilled only when the beta resource file exists; a failed load is
// ignored and leaves it empty.
BetaRelease.Reset();
if (File.Exists(RPath + "BetaRelease.NETRes")) {
  try {
    BetaRelease.MarkupIn(loader.LoadString(
	  RPath + "BetaRelease.NETRes|" + "BetaRelease.xml"), "Packet");
    } catch {}
  }
  
//Test For Update
switch (Mode) {
  // StartUp.Run returning true sets the last update time to 0 and flags the tutorial, which
  // FormEIA_Shown then opens once; a beta build of type "Upgrade" is forced to -1.
  case ProdFormMode.Demo: case ProdFormMode.Full:
	UpdateLast = AppUpdate.LastGet(ServiceGate, UpdateBuild);
     if (StartUp.Run(the_parent, RPath, Info, Init)) {
	   UpdateLast = 0;
	   Init.TokenSet("AutoTutorial", true);
	   }
	if (String.Compare(BetaRelease.GetString("BetaType"), "Upgrade", true) == 0) {
	  UpdateLast = -1;
	  }
    // Not removes the Update menu item and its separator; Wait changes nothing; Now stores 0
    // before asking, and a Yes returns Ignore whether or not the update worked, while a No returns
    // Cancel, so the form is not shown on either answer.
    switch (AppUpdate.UpdateTest(UpdateDelay, UpdateLast, out UpdateNext)) {
	  case UpdateAction.Not:
		MainFile.DropDown.Items.Remove(MainFileUpdate);
		MainFile.DropDown.Items.Remove(MainFileLine2);
	  break;
	  case UpdateAction.Wait:
	  break;
	  case UpdateAction.Now:
		UpdateLast = 0;
		AppUpdate.LastSet(ServiceGate, UpdateBuild, UpdateLast);
		if (AppUpdate.UpdateAsk(the_parent, GetLangElement(),
			GetFontFactor(GetFontSize()), p_setup, true) == DialogResult.Yes) {
		  if (DoInternetUpdate(the_parent)) {
			UpdateLast = DateTime.Now.Ticks;
			AppUpdate.LastSet(ServiceGate, UpdateBuild, UpdateLast);
			}
		  result = DialogResult.Ignore;
		  } else {result = DialogResult.Cancel;}
      break;
	  }
    break;
  // The host supplies the last update time; without DoAction or a long reply the value stays -1.
  case ProdFormMode.Compact:
    UpdateLast = -1;
    if (DoAction != null) {
      object val = DoAction("GetUpdateLast");
      if (val is long) {
	    long got_last = (long)val;
		// Only -1 and 0 are codes here: -1 + 1 = 0 picks the never-check case, and 0 + 1 = 1 makes
		// this form keep its own stored time and, after a successful update, ask the host to
		// "Exit".
		if ((got_last <= 0) && (got_last >= -1)) {
		  switch (got_last + 1L) {
		    case 0: UpdateLast = -1;
			break;  // Never check for updates.
		    case 1:
		      UpdateLast = AppUpdate.LastGet(ServiceGate, UpdateBuild);
	          if (String.Compare(BetaRelease.GetString("BetaType"), "Upgrade", true) == 0) {
	            UpdateLast = -1;
	            }
	          if (AppUpdate.UpdateTest(UpdateDelay, UpdateLast, out UpdateNext)
		            != UpdateAction.Now) { break;}
              UpdateLast = 0;
              AppUpdate.LastSet(ServiceGate, UpdateBuild, UpdateLast);
		      if (AppUpdate.UpdateAsk(the_parent, GetLangElement(),
				  GetFontFactor(GetFontSize()), p_setup, true) == DialogResult.Yes) {
					if (DoInternetUpdate(the_parent)) {
			          UpdateLast = DateTime.Now.Ticks;
		              AppUpdate.LastSet(ServiceGate, UpdateBuild, UpdateLast);
					  DoAction("Exit");
					  }
			        result = DialogResult.Ignore;
				    } else {result = DialogResult.Cancel;}
		      break;
		      }
		  } else {
		// Any other value, such as a positive tick count or one below -1, is taken as the host's
		// own last time; it is not stored here, and on Now the host is asked to run
		// "InternetUpdate" itself.
		UpdateLast = (long)val;
		if (String.Compare(BetaRelease.GetString("BetaType"), "Upgrade", true) == 0) {
		  UpdateLast = -1;
		  }
        if (AppUpdate.UpdateTest(UpdateDelay, UpdateLast, out UpdateNext)
	        == UpdateAction.Now) {
	      if (AppUpdate.UpdateAsk(the_parent, GetLangElement(),
			  GetFontFactor(GetFontSize()), p_setup, true) == DialogResult.Yes) {
		    DoAction("InternetUpdate");
			result = DialogResult.Ignore;
		    } else {result = DialogResult.Cancel;}
		  }
		  }
	    }
      }
    break;
  }

// Setup and the dialog run only when no update path has set a result.
if (result == DialogResult.None) {

//Specified Use Data
TheState.Default = s_list.Default;
// Each list starts on the default state. The proposal list is filled first, as the insured and client
// lists copy their choice into it, and lock_push keeps the handlers from copying or listing products.
lock_push++;
s_list.DropFill(DropPropState);
s_list.DropFill(DropAgentState);
s_list.DropFill(DropOwnerState);
s_list.DropFill(DropInsuredState);
s_list.DropFill(DropClientState);
lock_push--;

// Each birth-date picker is limited to 1900-01-01 through today and starts on today.
DateOwnerDOB.MinDate = new DateTime(1900, 1, 1);
DateOwnerDOB.MaxDate = DateTime.Today;
DateOwnerDOB.Value = DateTime.Today;
DateOwn2DOB.MinDate = new DateTime(1900, 1, 1);
DateOwn2DOB.MaxDate = DateTime.Today;
DateOwn2DOB.Value = DateTime.Today;

DateInsuredDOB.MinDate = new DateTime(1900, 1, 1);
DateInsuredDOB.MaxDate = DateTime.Today;
DateInsuredDOB.Value = DateTime.Today;
DateIns2DOB.MinDate = new DateTime(1900, 1, 1);
DateIns2DOB.MaxDate = DateTime.Today;
DateIns2DOB.Value = DateTime.Today;

DateClientDOB.MinDate = new DateTime(1900, 1, 1);
DateClientDOB.MaxDate = DateTime.Today;
DateClientDOB.Value = DateTime.Today;
DateSpouseDOB.MinDate = new DateTime(1900, 1, 1);
DateSpouseDOB.MaxDate = DateTime.Today;
DateSpouseDOB.Value = DateTime.Today;
DateLifeDOB.MinDate = new DateTime(1900, 1, 1);
DateLifeDOB.MaxDate = DateTime.Today;
DateLifeDOB.Value = DateTime.Today;
DateJointDOB.MinDate = new DateTime(1900, 1, 1);
DateJointDOB.MaxDate = DateTime.Today;
DateJointDOB.Value = DateTime.Today;

DateDeceasedDOB.MinDate = new DateTime(1900, 1, 1);
DateDeceasedDOB.MaxDate = DateTime.Today;
DateDeceasedDOB.Value = DateTime.Today;
// The deceased birth and death dates, unlike the others, may be left empty.
DateDeceasedDOB.AllowNull = true;
DateDeceasedDOD.MinDate = new DateTime(1900, 1, 1);
DateDeceasedDOD.MaxDate = DateTime.Today;
DateDeceasedDOD.Value = DateTime.Today;
DateDeceasedDOD.AllowNull = true;

// Demo drops the file-handling menu items; Demo and Full both lose the description tab and
// PanelPush; Compact hides the window chrome, the File and View menus and the agent, owner,
// insured and client tabs.
switch (Mode) {
  case ProdFormMode.Demo: case ProdFormMode.Full:
    if (Mode == ProdFormMode.Demo) {
      MainFile.DropDown.Items.Remove(MainFileNew);
      MainFile.DropDown.Items.Remove(MainFileOpen);
      MainFile.DropDown.Items.Remove(MainFileSave);
      MainFile.DropDown.Items.Remove(MainFileSaveAs);
      MainFile.DropDown.Items.Remove(MainFileLine0);
      MainFile.DropDown.Items.Remove(MainFileBackup);
      MainFile.DropDown.Items.Remove(MainFileRestore);
      MainFile.DropDown.Items.Remove(MainFileLine1);
	  }
    TabMain.TabPages.Remove(PageDescription);
	this.Controls.Remove(PanelPush);
    break;
  case ProdFormMode.Compact:
    this.ShowInTaskbar = false;
    this.ShowIcon = false;
    this.MinimizeBox = false;
    this.MaximizeBox = false;
    this.ControlBox = false;
    MenuMain.Items.Remove(MainFile);
    MenuMain.Items.Remove(MainView);
    TabMain.TabPages.Remove(PageAgent);
    TabMain.TabPages.Remove(PageOwner);
    TabMain.TabPages.Remove(PageInsured);
    TabMain.TabPages.Remove(PageClient);
    break;
  }
// Each help menu item and its separator is removed when its file is absent under RPath.
OnlineHelp = "Help\\Help_EIA.html";
if (File.Exists(RPath + OnlineHelp)) {
  } else {
    MainHelp.DropDown.Items.Remove(MainHelpContents);
    MainHelp.DropDown.Items.Remove(MainHelpLine0);
    }
OnlineTutor = "Help\\Tutor_EIA.NETPresent";
if (File.Exists(RPath + OnlineTutor)) {
  } else {
    MainHelp.DropDown.Items.Remove(MainHelpTutorial);
    MainHelp.DropDown.Items.Remove(MainHelpLine1);
    }

TheStore.TheGate = ServiceGate;
TheStore.TheBuild = UpdateBuild;
TheStore.FileDir = "Storage";
TheStore.CanDef = true;
// Each column is a heading and, after a tab, a path into the saved data, such as
// Person/AgentNameReverse; the Description column is given with no path.
TheStore.DefName = Init.GetString("DefaultStore");
TheStore.Columns.Add
  ("Agent\t" + "Person/AgentNameReverse");
TheStore.Columns.Add
  ("Client\t" + "Person/ClientNameReverse");
TheStore.Columns.Add
  ("Product\t" + "Product/ProductName");
TheStore.Columns.Add
  ("Premium\t" + "In/TextPremium");
TheStore.Columns.Add("Description");

//Load Product Profiles
this.Cursor = Cursors.WaitCursor;
string profile_name = "Product";
// In server mode the profiles come from the service; otherwise each Product.NETRes entry whose
// name starts with "_" and ends in ".XML" is loaded, the test being made on the upper-cased name,
// so "_Term.xml" matches as "_TERM.XML".
if (p_mode == ProxyMode.Server) {
  Profile.LoadService(the_parent, p_setup, ServiceURL,
	ServiceTimeout, ServiceGate, ServiceKey);
} else {
  ResFile profile_file = new ResFile();
  ResFileDir profile_dir = profile_file.GetDir(RPath + profile_name + ".NETRes");
  foreach (ResFileDirEntry entry in profile_dir.Directory) {
	string entry_name = entry.Name.ToUpper();
	if (entry_name.StartsWith("_") && entry_name.EndsWith(".XML")) {
	  ResLoad profile_load = new ResLoad();
	  Profile.MarkupIn(profile_load.LoadString(
		RPath + profile_name + ".NETRes" + "|" + entry_name), "Profile");
	  }
	}
  }
this.Cursor = null;
// ListIndex holds a comma-separated filter list, and ProductEnable a tab-separated one; each is
// applied only when it is not empty.
if (ListIndex.Length > 0) {
  string[] list_index = ListIndex.Split(new char[] {','});
  FilterByList(list_index);
  }
if (data_product.TestValue("ProductEnable")) {
  string enable_data = data_product.GetString("ProductEnable");
  if (enable_data.Length > 0) {
	string[] enable_list = enable_data.Split(new char[] {'\t'});
	FilterByList(enable_list);
	}
  }
// With no CompanyIndex, the company is taken from the first profile whose Index equals
// ProductIndex, ignoring case; if none matches, the company stays empty and no profiles are
// dropped.
string company = data_product.GetString("CompanyIndex").Trim();
if (company.Length <= 0) {
  string product = data_product.GetString("ProductIndex").Trim();
  if (product.Length > 0) {
    string[] profiles = Profile.ListRecord(string.Empty);
	int count = profiles.Length;
	for (int i = 0; i < count; i++) {
	  if (String.Compare(Profile.GetString(profiles[i] + ".Index"),
	     product, true) == 0) {
	    company = Profile.GetString(profiles[i] + ".Company").Trim();
		break;
		}
	  }
    }
  }
// Every profile of another company is dropped; for example, a ProductIndex whose profile has
// Company "X" leaves only the profiles of "X".
if (company.Length > 0) {
  string[] profiles = Profile.ListRecord(string.Empty);
  int count = profiles.Length;
  for (int i = 0; i < count; i++) {
	if (String.Compare(Profile.GetString(profiles[i] + ".Company"), company, true) != 0) {
	  Profile.DropRecord(profiles[i]);
	  }
	}
  }
// When the filters leave no profile, a warning is shown and the result becomes Cancel, so the form
// is never shown.
if (Profile.ListRecord(string.Empty).Length == 0) {
  StringTable lang_data = GetStringTable();
  string err_heading = lang_data["ErrHeading"];
  string err_list = lang_data["ErrFilter"];
  MyMessageBox.Show(the_parent, err_list, err_heading,
	MessageBoxButtons.OK, MessageBoxIcon.Warning,
	this.GetFontFactor(GetFontSize()), GetLangElement());
  result = DialogResult.Cancel;
  }

if (result == DialogResult.None) {

//Import Data
master_profile = "<Profile>" + Profile.MarkupOut(false) + "</Profile>";
DropFillGroup(DropAgentGroup);
// Each working packet is reset before import so that nothing is kept from an earlier call; DataOut
// is not imported and flows only back to the caller on OK.
DataProduct.Reset();
DataProduct.Import(data_product);
DataDescribe.Reset();
DataDescribe.Import(data_describe);
DataPerson.Reset();
DataPerson.Import(data_person);
DataIn.Reset();
DataIn.Import(data_in);
DataOptPrint.Reset();
DataOptPrint.Import(data_optprint);
// Only Full mode builds the store before starting a new case; Compact opens on the description tab
// and calls PushAll instead.
switch (Mode) {
  case ProdFormMode.Demo: case ProdFormMode.Full:
    if (Mode == ProdFormMode.Full) {TheStore.Make();}
    StoreNew();
    break;
  case ProdFormMode.Compact:
    TabMain.SelectedTab = PageDescription;
    PushAll();
    break;
  }
result = this.ShowDialog(the_parent);
// Ignore comes from the Update menu item and runs the update only after the dialog has closed; OK
// copies every packet, the canvas and the graph list into the caller's objects, and any other
// result leaves them untouched.
if (result == DialogResult.Ignore) {
  if (DoInternetUpdate(the_parent)) {
	UpdateLast = DateTime.Now.Ticks;
	AppUpdate.LastSet(ServiceGate, UpdateBuild, UpdateLast);
	}
  } else if (result == DialogResult.OK) {
  data_product.Reset();
  data_product.Import(DataProduct);
  data_describe.Reset();
  data_describe.Import(DataDescribe);
  data_person.Reset();
  data_person.Import(DataPerson);
  data_in.Reset();
  data_in.Import(DataIn);
  data_out.Reset();
  data_out.Import(DataOut);
  data_optprint.Reset();
  data_optprint.Import(DataOptPrint);
  my_canvas.Reset(string.Empty); my_canvas.Import(TheCanvas);
  my_graphs.Clear();
  foreach (Graph g in GraphList) {my_graphs.Add(g);}
  }
  
}}

// Runs on every path, early cancel included; a failed save is ignored.
NoValue();
try {Init.FileSave(IPath + IName);} catch {}
return result;
}
//----- FORM LOAD AND UNLOAD -----//

private void FormEIA_Load(object sender, System.EventArgs e) {
ResolveSizer();
// The saved window layout is applied from Init before the fire-light layout is resolved.
Init.FormLoad(this);
ResolveFireLight();
QuoteDirty = false; // the layout above changes no case, so a new or loaded case starts unchanged
}

private void FormEIA_FormClosing(object sender, FormClosingEventArgs e) {
// Full mode lets StoreResolve veto the close; Compact runs DoOutput only for an OK close and
// vetoes it when that fails; Demo never vetoes.
switch (Mode) {
  case ProdFormMode.Full:
    if (StoreResolve() == false) {e.Cancel = true;}
    break;
  case ProdFormMode.Compact:
    if (this.DialogResult == DialogResult.OK) {
      if (DoOutput() == false) {e.Cancel = true;}
      }
    break;
  }
// Settings are written only when the close goes ahead, and they reach the file through the save at
// the end of DoForm.
if (e.Cancel == false) {
  Init.FormSave(this);
  Init.TokenSet("DefaultStore", TheStore.DefName);
  Init.TokenSet("IsHomeOffice", IsHomeOffice);
  }
}

private void FormEIA_Shown(object sender, System.EventArgs e) {
// The flag is cleared even when it is false, so the tutorial opens at most once per flag.
if (Init.Exists("AutoTutorial")) {
  if (Init.GetBoolean("AutoTutorial")) {ShowTutorial();}
  Init.TokenClear("AutoTutorial");
  }
}
//----- KEY DOWN -----//
	
private void FormEIA_KeyDown(object sender, KeyEventArgs e) {
switch (e.KeyCode) {
  case Keys.F1:
    // Ctrl+F1 works only when UnlockPass is not empty: leaving home-office mode also turns debug
    // off, while entering it needs an OK from the unlock form.
    if (e.Control == true && UnlockPass.Length > 0) {
      // The view moves first to the agent or description tab, which every mode keeps, before the
      // mode change.
      switch (Mode) {
	    case ProdFormMode.Demo: case ProdFormMode.Full:
	      TabMain.SelectedTab = PageAgent;
		  break;
	    case ProdFormMode.Compact:
	      TabMain.SelectedTab = PageDescription;
		  break;
	    }
      NoValue();
	  Library.StringTable table = GetStringTable();
      if (IsHomeOffice == true) {
	    IsDebug = false; ResolveDebug();
		IsHomeOffice = false; ResolveHomeOffice();
	    string home_heading = table["HomeHeading"];
	    string home_locked = table["HomeLocked"];
		MyMessageBox.Show(this, home_locked, home_heading,
		  MessageBoxButtons.OK, MessageBoxIcon.Exclamation,
		  GetFontFactor(GetFontSize()), GetLangElement());
		EventNewIsHome();
	    } else {
		FormUnlock form_unlock =
		  new FormUnlock(GetFontFactor(GetFontSize()), UnlockPass);
		XmlElement lang_element = GetLangElement();
		if (lang_element != null) {
		  Library.LangManager.PullControl(lang_element, form_unlock);
		  }
		if (form_unlock.ShowDialog(this) == DialogResult.OK) {
		  IsHomeOffice = true; ResolveHomeOffice();
		  string home_heading = table["HomeHeading"];
		  string home_unlocked = table["HomeUnlocked"];
		  MyMessageBox.Show(this, home_unlocked, home_heading,
		    MessageBoxButtons.OK, MessageBoxIcon.Exclamation,
		    GetFontFactor(GetFontSize()), GetLangElement());
		  EventNewIsHome();
		  }
		}
      e.Handled = true;
	  }
    break;
  case Keys.F2:
    // Ctrl+F2 toggles debug only while in home-office mode, and then reports the new state.
    if (e.Control == true && IsHomeOffice == true) {
	  switch (Mode) {
	    case ProdFormMode.Demo: case ProdFormMode.Full:
		  TabMain.SelectedTab = PageAgent;
		  break;
	    case ProdFormMode.Compact:
		  TabMain.SelectedTab = PageDescription;
		  break;
	    }
      NoValue();
	  Library.StringTable table = GetStringTable();
	  if (IsDebug == true) {IsDebug = false;} else {IsDebug = true;}
      ResolveDebug();
      string mess_heading = table["InternalHeading"];
	  string mess_text = string.Empty;
      if (IsDebug == true) {
        mess_text = table["DebugOn"];
	    } else {
        mess_text = table["DebugOff"];
	    }
      MyMessageBox.Show(this, mess_text, mess_heading,
        MessageBoxButtons.OK, MessageBoxIcon.Exclamation,
        GetFontFactor(GetFontSize()), GetLangElement());
      e.Handled = true;  
      }
    break;
  }
}
//----- FILE MENU -----//

private void MainFileNew_Click(object sender, System.EventArgs e) {
// A new or opened case replaces the current one only after StoreResolve returns true.
if (StoreResolve() == true) {
  StoreReset();
  StoreNew();
  }
}

private void MainFileOpen_Click(object sender, System.EventArgs e) {
if (StoreResolve() == true) {
  StoreLoad();
  }
}

private void MainFileSave_Click(object sender, System.EventArgs e) {
// Saving goes ahead only after DoOutput succeeds.
if (DoOutput() == true) {
  StoreSave();
  }
}

private void MainFileSaveAs_Click(object sender, System.EventArgs e) {
if (DoOutput() == true) {
  StoreSaveAs();
  }
}

private void MainFileBackup_Click(object sender, System.EventArgs e) {
TheStore.Backup(this, Init, GetLangElement(),
  GetFontFactor(GetFontSize()));
}

private void MainFileRestore_Click(object sender, System.EventArgs e) {
TheStore.Restore(this, Init, GetLangElement(),
  GetFontFactor(GetFontSize()));
}

private void MainFileUpdate_Click(object sender, System.EventArgs e) {
// Beta builds of type "Upgrade" get a message and no update offer.
if	(String.Compare(BetaRelease.GetString("BetaType"), "Upgrade", true) == 0) {
  Library.StringTable table = GetStringTable();
  string mess_heading = table["MessHeading"];
  string mess_text = table["MessBeta"];
  MyMessageBox.Show(this, mess_text, mess_heading,
    MessageBoxButtons.OK, MessageBoxIcon.Information,
    GetFontFactor(GetFontSize()), GetLangElement());
  return;
  }
if (AppUpdate.UpdateAsk(this, GetLangElement(),
	  GetFontFactor(GetFontSize()), p_setup, false) == DialogResult.Yes) {
  // Setting DialogResult closes the modal form, and DoForm then runs the update after ShowDialog
  // returns.
  this.DialogResult = DialogResult.Ignore;
 }
}

private void MainFileExit_Click(object sender, System.EventArgs e) {
// Closing with Cancel makes DoForm copy nothing back, though FormClosing may still veto the close
// in Full mode.
this.DialogResult = DialogResult.Cancel;
}
//----- DISPLAY MENU -----//
	
private void MainViewSizeSmallest_Click(object sender, EventArgs e) {
// Sizes run from 0, the smallest, to 4, the largest.
FontSizeChange(0);
}

private void MainViewSizeSmall_Click(object sender, EventArgs e) {
FontSizeChange(1);
}

private void MainViewSizeMedium_Click(object sender, EventArgs e) {
FontSizeChange(2);
}

private void MainViewSizeLarge_Click(object sender, EventArgs e) {
FontSizeChange(3);
}

private void MainViewSizeLargest_Click(object sender, EventArgs e) {
FontSizeChange(4);
}
//----- HELP MENU -----//
	
private void MainHelpContents_Click(object sender, System.EventArgs e) {
ShowHelpFile(string.Empty);
}

private void MainHelpTutorial_Click(object sender, System.EventArgs e) {
ShowTutorial();
}

private void MainHelpAbout_Click(object sender, System.EventArgs e) {
FormAbout form_about = new FormAbout
  (GetFontFactor(GetFontSize()), RName, UpdateNext, CompanyLink);
XmlElement about_lang = GetLangElement();
if (about_lang != null) {
  Library.LangManager.PullControl(about_lang, form_about);
  }
form_about.Text = form_about.Text + " " + NameProduct;
form_about.ShowDialog(this);
}
//----- CHANGES IN TABS -----//

private void TabMain_SelectedIndexChanged(object sender, System.EventArgs e) {
// Skipped until the window handle exists; DoEvents lets pending messages run before the named tab
// does its work.
if (this.IsHandleCreated) {
  Application.DoEvents();
  switch (TabMain.SelectedTab.Name) {
	case "PageProduct": DoProdList(); break;
	case "PageOutlay": DoProduct(); break;
	case "PageSummary": DoSummary(); break;
	case "PageGraph": DoGraphShow(); break;
	case "PagePreview": DoPreview(); break;
	}
  }
}

private void TabMain_SizeChanged(object sender, System.EventArgs e) {
if (this.IsHandleCreated) {
  // The selected page is redrawn after a resize.
  TabMain.SelectedTab.Invalidate();
  }
}
//----- CHANGES IN AGENT -----//
	
private void TextAgentNameFirst_TextChanged(object sender, System.EventArgs e) {
// Every edit calls NoValue, the same call DoForm makes before its settings save.
NoValue();
}

private void TextAgentNameMiddle_TextChanged(object sender, System.EventArgs e) {
NoValue();
}

private void TextAgentNameLast_TextChanged(object sender, System.EventArgs e) {
NoValue();
}

private void DropAgentGroup_SelectedIndexChanged(object sender, System.EventArgs e) {
NoValue();
// The selected group becomes TheGroup and is resolved before EventNewAgent runs.
TheGroup = MyConvert.ToString(DropPull(DropAgentGroup));
ResolveTheGroup();
EventNewAgent();
}

private void TextAgentAgency_TextChanged(object sender, System.EventArgs e) {
NoValue();
}

private void TextAgentAgency_Leave(object sender, System.EventArgs e) {
// The compare is case-sensitive, so any change, even of case alone, raises EventNewAgent, while
// leaving the box unchanged does not.
bool new_value = (String.Compare(TextAgentAgency.Text,
  TheAgency, false) != 0);
if (new_value == true) {
  TheAgency = TextAgentAgency.Text;
  EventNewAgent();
  }
}

private void TextAgentAddress_TextChanged(object sender, System.EventArgs e) {
NoValue();
}

private void TextAgentCity_TextChanged(object sender, System.EventArgs e) {
NoValue();
}

private void DropAgentState_SelectedIndexChanged(object sender, System.EventArgs e) {
NoValue();
// Copies by index, which holds because all five lists are filled from the same s_list; the copy is
// skipped while lock_push is raised and for any tab that Compact mode removed.
if (lock_push == 0) {
  if (TabMain.TabPages.Contains(PageInsured)) {
    DropInsuredState.SelectedIndex = DropAgentState.SelectedIndex;
    }
  if (TabMain.TabPages.Contains(PageClient)) {
    DropClientState.SelectedIndex = DropAgentState.SelectedIndex;
    }
  }
}

private void TextAgentZip_TextChanged(object sender, System.EventArgs e) {
NoValue();
}

private void TextAgentPhone_TextChanged(object sender, System.EventArgs e) {
NoValue();
}

private void TextAgentEMail_TextChanged(object sender, System.EventArgs e) {
NoValue();
}

private void TextAgentNumber_TextChanged(object sender, System.EventArgs e) {
NoValue();
}

private void TextAgentLicense_TextChanged(object sender, System.EventArgs e) {
NoValue();
}
//----- CHANGES IN OPTIONS -----//

private void CheckFireLight_CheckedChanged(object sender, System.EventArgs e) {
NoValue();
HasFireLight = CheckFireLight.Checked;
// The client tab data and the chosen type are read before ResolveFireLight and written back after
// it, so the user's entries survive the layout change.
Packet data_client = TabReadClient();
int save_type = GetTheType();
ResolveFireLight();
TabWriteClient(data_client);
SetTheType(save_type);
EventNewFireLight();
}
//----- CHANGES IN OWNER -----//

private void CheckHasOwner_CheckedChanged(object sender, System.EventArgs e) {
NoValue();
ResolveHasOwner();
}

private void TextOwnerNameFirst_TextChanged(object sender, System.EventArgs e) {
NoValue();
}

private void TextOwnerNameMiddle_TextChanged(object sender, System.EventArgs e) {
NoValue();
}

private void TextOwnerNameLast_TextChanged(object sender, System.EventArgs e) {
NoValue();
}

private void TextOwnerAddress_TextChanged(object sender, System.EventArgs e) {
NoValue();
}

private void TextOwnerCity_TextChanged(object sender, System.EventArgs e) {
NoValue();
}

private void DropOwnerState_SelectedIndexChanged(object sender, System.EventArgs e) {
NoValue();
}

private void TextOwnerZip_TextChanged(object sender, System.EventArgs e) {
NoValue();
}

private void CheckOwnerDOB_CheckedChanged(object sender, System.EventArgs e) {
NoValue();
ResolveOwnerDOB();
}

private void DateOwnerDOB_ValueChanged(object sender, System.EventArgs e) {
NoValue();
}

private void DateOwnerDOB_Leave(object sender, System.EventArgs e) {
DateTime dob_date = DateOwnerDOB.Value;
// The age box is written only when it differs from the age computed from the date.
int dob_years = PersonAge.CalcAgeLast(dob_date);
string dob_text = TextForm.SetInteger(dob_years);
if (TextOwnerAge.Text != dob_text) {TextOwnerAge.Text = dob_text;}
}

private void TextOwnerAge_TextChanged(object sender, System.EventArgs e) {
NoValue();
}

/// <summary>
/// Age text is normalized, and the birth date is reset from the age only when the birth date gives
/// another age, so an age left alone does not move an exact birth date.
/// </summary>
private void TextOwnerAge_Leave(object sender, System.EventArgs e) {
// For example, typing 50 while the date gives 49 resets the birth date to CalcDateOfBirth(50),
// while 49 left as it is keeps the exact date.
int age_years = TextForm.GetInt32(TextOwnerAge.Text);
string age_text = TextForm.SetInteger(age_years);
if (TextOwnerAge.Text != age_text || PersonAge.CalcAgeLast(DateOwnerDOB.Value) != age_years) {
  TextOwnerAge.Text = age_text;
  DateTime dob_date = PersonAge.CalcDateOfBirth(age_years);
  if (DateOwnerDOB.Value != dob_date) {
    DateOwnerDOB.Value = dob_date;
    }
  }
}

private void RadioOwnerSexMale_CheckedChanged(object sender, System.EventArgs e) {
NoValue();
}

private void RadioOwnerSexFemale_CheckedChanged(object sender, System.EventArgs e) {
NoValue();
}

private void CheckHasOwn2_CheckedChanged(object sender, System.EventArgs e) {
NoValue();
// The second owner's fields are laid out again from the new check state.
ResolveHasOwn2();
}

private void TextOwn2NameFirst_TextChanged(object sender, System.EventArgs e) {
NoValue();
}

private void TextOwn2NameMiddle_TextChanged(object sender, System.EventArgs e) {
NoValue();
}
}}

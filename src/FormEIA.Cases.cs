/*
 * Handlers and helpers for the production form. They keep the age text boxes and date-of-birth
 * pickers in step, and they pass input changes to NoValue, NoOutput or NoSummary. They also drive
 * printing, PDF export, the preview and signature capture, and move quote data between the Data*
 * packets and the controls. Loading runs StoreReset, then StoreArrayIn imports packets by tag,
 * then PushAll writes them into the controls while lock_push is raised. The Pull* methods rebuild
 * packets from the controls, and StoreArrayOut hands them to TheStore.Save. QuoteDirty records
 * unsaved changes, and StoreResolve checks it before the form is discarded.
 */
#region Using directives

using System;
using System.Collections;
using System.IO;
using System.Diagnostics;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Xml;
using Library;

#endregion

namespace FormEIA
{
	/// <summary>
	/// Production Form
	/// </summary>
	public partial class FormEIA : Library.ProdForm
	{

		// Handle age entered as numeric literal.
		private void TextLifeAge_TextChanged(object sender, System.EventArgs e)
		{
			// Each keystroke only calls NoValue. The text is normalized and the date of birth
			// updated once, when the box loses focus.
			NoValue();
		}
		private void TextLifeAge_Leave(object sender, System.EventArgs e)
		{
			// The typed age is parsed, a date of birth is derived from it with
			// PersonAge.CalcDateOfBirth, and the text is rewritten in SetInteger form only when it
			// differs from what the user typed.
			int age = TextForm.GetInt32(TextLifeAge.Text);
			DateTime dob = PersonAge.CalcDateOfBirth(age);

			string str = TextForm.SetInteger(age);
			if(TextLifeAge.Text != str)
			{
				TextLifeAge.Text = str;
			}

			// Change the state of the DOB.
			if(DateLifeDOB.Value != dob)
			{
				// The picker is assigned only when the derived date differs, so an unchanged age
				// leaves the picker's value as it was.
				DateLifeDOB.Value = dob;
			}

		}

		// Handle age entered as list item or numeric literal.
		private void DropAnnAge_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// The age and year lists are paired by index, so both must hold the same number of
			// items in the same order. Assigning DropAnnYear's index raises its handler, which
			// writes the same index back here.
			DropAnnYear.SelectedIndex = DropAnnAge.SelectedIndex;

			ResolveAnnOption();
			ResolveJointAge();
			NoValue();
		}
		private void DropAnnYear_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// This only mirrors the index. When the index actually changes, the assignment raises
			// DropAnnAge_SelectedIndexChanged, which does the resolving and calls NoValue.
			DropAnnAge.SelectedIndex = DropAnnYear.SelectedIndex;
		}


		private void CheckAnnOpt0_CheckedChanged(object sender, System.EventArgs e)
		{
			// Among options 0 to 6, only option 0 also calls ResolveAnnPeriod before NoValue.
			ResolveAnnPeriod();
			NoValue();
		}
		private void CheckAnnOpt1_CheckedChanged(object sender, System.EventArgs e)
		{
			NoValue();
		}
		private void CheckAnnOpt2_CheckedChanged(object sender, System.EventArgs e)
		{
			NoValue();
		}
		private void CheckAnnOpt3_CheckedChanged(object sender, System.EventArgs e)
		{
			NoValue();
		}
		private void CheckAnnOpt4_CheckedChanged(object sender, System.EventArgs e)
		{
			NoValue();
		}
		private void CheckAnnOpt5_CheckedChanged(object sender, System.EventArgs e)
		{
			NoValue();
		}
		private void CheckAnnOpt6_CheckedChanged(object sender, System.EventArgs e)
		{
			NoValue();
		}
		private void CheckAnnOpt7_CheckedChanged(object sender, System.EventArgs e)
		{
			// Options 7 and 8 both call ResolveAnnJoint before NoValue.
			ResolveAnnJoint();
			NoValue();
		}
		private void CheckAnnOpt8_CheckedChanged(object sender, System.EventArgs e)
		{
			ResolveAnnJoint();
			NoValue();
		}
		private void DropAnnPeriod_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			NoValue();
		}


		private void CheckJointDOB_CheckedChanged(object sender, System.EventArgs e)
		{
			NoValue();
			// NoValue runs before ResolveJointDOB here, which is the reverse of the order used by
			// the annuity option handlers.
			ResolveJointDOB();
		}
		private void DateJointDOB_ValueChanged(object sender, System.EventArgs e)
		{
			NoValue();
		}
		private void DateJointDOB_Leave(object sender, System.EventArgs e)
		{
			// When the joint date picker loses focus, the age last birthday is computed and
			// written to TextJointAge. ResolveJointAge runs only if that text actually changed.
			DateTime dob = DateJointDOB.Value;
			int age = PersonAge.CalcAgeLast(dob);

			string str = TextForm.SetInteger(age);
			if(TextJointAge.Text != str)
			{
				TextJointAge.Text = str;
				ResolveJointAge();
			}

		}

		// Handle age entered as numeric literal.
		private void TextJointAge_TextChanged(object sender, System.EventArgs e)
		{
			NoValue();
		}
		private void TextJointAge_Leave(object sender, System.EventArgs e)
		{
			// Unlike TextLifeAge_Leave, ResolveJointAge runs on every Leave, whether or not the
			// text was rewritten, and before the date picker is synced.
			int age = TextForm.GetInt32(TextJointAge.Text);
			DateTime dob = PersonAge.CalcDateOfBirth(age);

			string str = TextForm.SetInteger(age);
			if(TextJointAge.Text != str)
			{
				TextJointAge.Text = str;
			}
			ResolveJointAge();

			// Change the state of the DOB.
			if(DateJointDOB.Value != dob)
			{
				// A differing date raises DateJointDOB_ValueChanged, which calls NoValue again.
				DateJointDOB.Value = dob;
			}

		}


		private void RadioJointSexMale_CheckedChanged(object sender, System.EventArgs e)
		{
			NoValue();
		}
		private void RadioJointSexFemale_CheckedChanged(object sender, System.EventArgs e)
		{
			NoValue();
		}
		private void CheckJointSpouse_CheckedChanged(object sender, System.EventArgs e)
		{
			NoValue();
		}



		// CON: GridSummary.FontChanged()
		//
		// Event handler.
		//
		private void GridSummary_FontChanged(object sender, EventArgs e)
		{
			// The summary is always cleared, but it is rebuilt only while the grid is visible.
			NoSummary();
			if(GridSummary.Visible)
			{
				DoSummary();
			}
		}


		// CON: RadioGraph0.CheckedChanged()
		//
		// Event handler.
		//
		private void RadioGraph0_CheckedChanged(object sender, EventArgs e)
		{
			// CheckedChanged fires for the button being cleared as well as the one being set. The
			// Checked test means only the newly selected button rebuilds the graph, so one switch
			// rebuilds it once.
			if(RadioGraph0.Checked)
			{
				NoGraphMake();
				if(PreviewGraph.Visible)
				{
					DoGraphShow();
				}
			}
		}

		// CON: RadioGraph1.CheckedChanged()
		//
		// Event handler.
		//
		private void RadioGraph1_CheckedChanged(object sender, EventArgs e)
		{
			if(RadioGraph1.Checked)
			{
				NoGraphMake();
				if(PreviewGraph.Visible)
				{
					DoGraphShow();
				}
			}
		}




		// CON: CheckPrintCover.CheckedChanged()
		//
		// Event handler.
		//
		private void CheckPrintCover_CheckedChanged(object sender, EventArgs e)
		{
			// Each print-section checkbox calls NoOutput and regenerates the preview only when the
			// preview is on screen.
			NoOutput();
			if(PreviewPrint.Visible)
			{
				DoPreview();
			}
		}

		// CON: CheckPrintLedger.CheckedChanged()
		//
		// Event handler.
		//
		private void CheckPrintLedger_CheckedChanged(object sender, EventArgs e)
		{
			NoOutput();
			if(PreviewPrint.Visible)
			{
				DoPreview();
			}
		}

		// CON: CheckPrintGraph.CheckedChanged()
		//
		// Event handler.
		//
		private void CheckPrintGraph_CheckedChanged(object sender, EventArgs e)
		{
			NoOutput();
			if(PreviewPrint.Visible)
			{
				DoPreview();
			}
		}

		// CON: CheckPrintIncome.CheckedChanged()
		//
		// Event handler.
		//
		private void CheckPrintIncome_CheckedChanged(object sender, EventArgs e)
		{
			NoOutput();
			if(PreviewPrint.Visible)
			{
				DoPreview();
			}
		}


		// CON: PushPrint.Click()
		//
		// Print Output
		//
		private void PushPrint_Click(object sender, EventArgs e)
		{
			// Get parameters for formatting message boxes.
			StringTable table = GetStringTable();

			// Zero pages means there is nothing to print, so an error box is shown and the method
			// returns before the printer dialog opens.
			if(TheCanvas.PageTotal == 0)
			{
				string title = table["ErrHeading"];
				string mess  = table["ErrOutput"];
				
				MyMessageBox.Show(this, mess,title, 
					MessageBoxButtons.OK,MessageBoxIcon.Exclamation,GetFontFactor(GetFontSize()),GetLangElement());
				return;
			}

			// The printer dialog is scaled by the font factor, localized when a language element
			// exists, and given this form's Init as its parent.
			FormPrinter form = new FormPrinter(GetFontFactor(GetFontSize()));
			XmlElement xml =  GetLangElement();
			if(xml != null)
			{
				LangManager.PullControl(xml,form);
			}
			form.Init.Parent = Init;


			// The && short-circuits, so the dialog is never shown when CanOpen returns false.
			if(form.CanOpen(this) && form.ShowDialog(this) == DialogResult.OK)
			{
				this.Cursor = Cursors.WaitCursor;
				try 
				{
					// Printing uses a separate Canvas reset to the chosen printer. Status()
					// returning true is treated as failure: the throw goes to the catch, which
					// shows ErrPrint. Otherwise the pages of TheCanvas are imported and printed.
					Canvas canvas = new Canvas();
					canvas.Reset(form.Printer);
					if(canvas.Status())
					{
						throw new Exception("Status Error");
					}
					canvas.Import(TheCanvas);
					canvas.Print(table["OutputTitle"],this,GetLangElement());
					canvas.Reset();

				}
				catch
				{
					string title = table["ErrHeading"];
					string mess = table["ErrPrint"];
				
					MyMessageBox.Show(this, mess,title, 
						MessageBoxButtons.OK,MessageBoxIcon.Exclamation,GetFontFactor(GetFontSize()),GetLangElement());
				}
				// The cursor is restored after the try/catch, because the catch handles every
				// exception and control always reaches this line.
				this.Cursor = null;
			}
		}

		// CON: PushExportPDF.Click()
		//
		// Export PDF
		//
		private void PushExportPDF_Click(object sender, EventArgs e)
		{
			// Get parameters for formatting message boxes.
			StringTable table = GetStringTable();

			if(TheCanvas.PageTotal == 0)
			{
				string title = table["ErrHeading"];
				string mess  = table["ErrOutput"];
				
				MyMessageBox.Show(this, mess,title, 
					MessageBoxButtons.OK,MessageBoxIcon.Exclamation,GetFontFactor(GetFontSize()),GetLangElement());
				return;
			}

			// The save dialog starts at the last exported PDF name stored in Init under
			// "ExportPDF". The chosen name is stored back before exporting, so it is kept even if
			// the export fails.
			SaveFileDialog form = new SaveFileDialog();

			form.Filter = "Adobe PDF Files (*.PDF)|*.PDF";
			form.FileName = Init.GetString("ExportPDF");
			form.RestoreDirectory = true;

			if(form.ShowDialog(this) == DialogResult.OK)
			{
				Init.TokenSet("ExportPDF",form.FileName);
				// DoEvents processes pending messages so the dialog closes and the form repaints
				// before the wait cursor and the export begin.
				Application.DoEvents();
				this.Cursor = Cursors.WaitCursor;
				try
				{
					TheCanvas.ExportToPDF(form.FileName);

				}
				catch
				{
					string title = table["ErrHeading"];
					string mess = table["ErrExport"];
				
					MyMessageBox.Show(this, mess,title, 
						MessageBoxButtons.OK,MessageBoxIcon.Exclamation,GetFontFactor(GetFontSize()),GetLangElement());
				}
				this.Cursor = null;
			}

		}



		// CON: PushUrl.Click()
		//
		// Open the product web page.
		//
		private void PushUrl_Click(object sender, System.EventArgs e)
		{
			// Get parameters for formatting message boxes.
			StringTable table = GetStringTable();

			// The caption is the button's own text. The message joins two string-table entries
			// with a blank line between them.
			string caption = PushUrl.Text;
			string mess = table["MessUrl"] + "\r\n\r\n" + table["AskContinue"] ;

			if(MyMessageBox.Show(this,mess,caption,
				MessageBoxButtons.YesNo,MessageBoxIcon.Question,
				GetFontFactor(GetFontSize()),GetLangElement()) == DialogResult.Yes)
			{
				// Only a Yes answer opens the page. ProdUrl is passed through UrlSubstitute and
				// then handed to Process.Start.
				string url = UrlSubstitute(ProdUrl);
				Process.Start(url);
			}

			return;
		}

		private void PushFireLight_Click(object sender, System.EventArgs e)
		{
			// Get the launch parameters for the application service and
			// open them through a temporary page.
			Packet calc_parm  = new Packet();
			Packet output  = new Packet();

			// DataIn and DataOut go to the "GetParameters" call of AppCalc. The returned AppUrl
			// and AppData are turned into a POST page by HtmlLaunchData, written to Bridge.html in
			// the temp folder (the same file each time), and opened.
			calc_parm["DataIn"]  = DataIn;
			calc_parm["DataOut"] = DataOut;

			ProdCalcLoad.Invoke(RPath,"AppCalc",Profile,DataPerson,calc_parm,output,"GetParameters");

			string url = output.GetString("AppUrl");
			Packet app_data = output.GetPacket("AppData");
			string page = HtmlLaunchData.POST(url,app_data);
			string page_path = Path.GetTempPath()+ "Bridge.html";

			TextFile.Write(page_path,page);
			Process.Start(page_path);	
			return;
		}


		private void PreviewPrint_SizeChanged(object sender, System.EventArgs e)
		{
			// Resizing while minimized does nothing. When the form is restored, the preview is
			// redrawn if needed or cleared.
			if(this.WindowState != FormWindowState.Minimized)
			{
				if(PreviewPrint.Visible)
				{
					// The cast to decimal keeps the fraction. For example, a PageMaxWidth of 12240
					// passes 8.5 to PixelPerInch, where integer division would give 8.
					int res = PreviewPrint.PixelPerInch((decimal) (TheCanvas.PageMaxWidth)/1440);
					if(res != TheCanvas.DrawResolution)
					{
						TheCanvas.DrawResolution = res;
						int count = TheCanvas.PageTotal;
						// All pages are redrawn only when the resolution actually changed. Preview
						// slots are indexed from 0, while Draw takes page numbers from 1.
						for(int i = 0; i < count; i++)
						{
							PreviewPrint[i] = TheCanvas.Draw(i+1);
						}
					}
				}
				else
				{
					// When the preview is hidden, it is cleared through NoPreview and will be
					// drawn again when it is shown.
					NoPreview();
				}
			}
		}


		// CON: HotSpot(object)
		//
		// HotSpotHappened interface.
		//
		private void PreviewPrint_HotSpot(object tag)
		{
			StringTable table = GetStringTable();

			// Only CanvasSigTag hot spots are handled. A tag with certify set leaves changed
			// false, so nothing happens.
			if(tag is CanvasSigTag)
			{
				CanvasSigTag sigtag = (CanvasSigTag) tag;

				CanvasSigCap capture = TheCanvas.GetSigCap(sigtag.name);

				bool changed = false;
				if(sigtag.certify == false)
				{
					// Clicking an existing signature asks before removing it, and Yes clears both
					// the flag and the bitmap. This box uses a fixed font factor of 1f rather than
					// GetFontFactor.
					if(capture.signed == true)
					{
						string     title = table["AskHeading"];
						string      mess = table["AskRemoveSig"];

						if(MyMessageBox.Show(this,mess, title,
							MessageBoxButtons.YesNo,MessageBoxIcon.Question,1f,GetLangElement()) == DialogResult.Yes)
						{ 
							capture.signed = false;
							capture.bitmap = null;
							changed = true;
						}
					}
					else
					{
						// An unsigned spot opens FormSignature configured with the tag's ratio,
						// baseline and pen color. Only an OK result stores the captured bitmap.
						FormSignature form = new FormSignature();
						LangManager.PullControl(GetLangElement(),form);
						form.Init.Parent = Init;
						form.Ratio = sigtag.ratio;
						form.Base = sigtag.baseline;
						form.CPen = sigtag.color;

						if(form.CanOpen(this) && form.ShowDialog(this) == DialogResult.OK)
						{
							capture.signed = true;
							capture.bitmap = form.Signature;
							changed = true;
						}
					}
				}

				if(changed == true)
				{
					// After a change, the capture is stored back and only the tag's page is
					// redrawn (slot page-1). The preview packet is pulled again, and the quote is
					// marked dirty.
					TheCanvas.SetSigCap(sigtag.name,capture); 
					PreviewPrint[sigtag.page-1] = TheCanvas.Draw(sigtag.page);
					PullDataPreview(false);
					QuoteDirty = true;
				}
			}
			return;
		}


		// CON: ShowHelpFile()
		//
		// Show HTML help file at bookmark.
		//
		private void ShowHelpFile(string anchor)
		{
			// Help opens only when the file exists under RPath. A non-empty anchor is appended
			// after '#', so anchor must not be null. The page is launched through IExplore.exe by
			// name.
			if(  File.Exists(RPath + OnlineHelp) )
			{	
				string path = RPath + OnlineHelp;
				if(anchor.Length > 0)
				{
					path = path + "#" + anchor;
				}
				Process.Start("IExplore.exe",path);
			}
			return;
		}


		// CON: ShowTutorial()
		//
		// Event handler.
		//
		private void ShowTutorial()
		{
			XmlElement xml =  GetLangElement();

			// The tutorial form is shown only if the tutorial file exists under RPath. Otherwise
			// the call does nothing.
			if(File.Exists(RPath + OnlineTutor))
			{
				FormShow form = new FormShow();
				if(xml != null)
				{
					LangManager.PullControl(xml,form);
				}
				form.RPath = RPath;
				form.Init.Parent = Init;
				form.TheShow.FileIn(RPath + OnlineTutor);
				form.DoShow(this);
			}
			return;
		}

		// CON: StoreResolve
		//
		// Event hander for backing store. If the data is dirty ask
		// the user if it should be saved.
		//
		private bool StoreResolve()
		{
			// Returns true when the caller may go on discarding the current form. Clean data
			// returns true. No returns true without saving. Yes returns StoreSave's result. Cancel
			// returns false.
			bool ok = true;

			if(QuoteDirty)
			{
				StringTable table = GetStringTable();

				string heading = table["AskHeading"];
				string mess = table["AskSave"];

				DialogResult result = MyMessageBox.Show(this, mess, heading, 
					MessageBoxButtons.YesNoCancel,MessageBoxIcon.Question,GetFontFactor(GetFontSize()),GetLangElement());
				
				if(result != DialogResult.Cancel)
				{
					if(result == DialogResult.Yes)
					{
						// DoValue must succeed before saving. If it fails, false is returned and
						// the save is not attempted.
						if(DoValue())
						{
							ok = StoreSave();
						}
						else
						{
							ok = false;
						}
					}
				}
				else
				{
					ok = false;
				}
			}
			return ok;
		}

		// CON: StoreReset
		//
		// Helper method for backing store.
		//
		private void StoreReset()
		{
			// All eight packets are emptied, so a following StoreArrayIn sets only the packets it
			// has tagged entries for.
			DataProduct.Reset();
			DataDescribe.Reset();
			DataPerson.Reset();
			DataIn.Reset();
			DataOut.Reset();
			DataOptPrint.Reset();
			DataOptGraph.Reset();
			DataPreview.Reset();
		}

		// CON: StoreNew
		//
		// Event hander for backing store. Create a new empty form. Then load
		// defaults if specified in the profile.
		//
		private void StoreNew()
		{
			// Return pointer to empty store.
			StoreName = string.Empty;
			// Built-in defaults: client age 60, sex 0, PercDeclared 100, all eight indexed
			// percentages 0, a premium of 100000, and cover and ledger pages switched on.
			ArrayList result = new ArrayList();

			// Default Person Data

			Packet person = new Packet();
			person.Tag    = "Person";

			person["AgentStateCode"] = s_list.Default;
			person["ClientSex"]      = 0;
			person["ClientAge"]      = 60;
			person["ClientStateCode"] = s_list.Default;

			result.Add(person);

			// Default Illustrated Data.

			Packet def = new Packet();
			def.Tag    = "In";

			def["Type"]           = 0;
			def["PercDeclared"]   = 100;
			def["PercIndexed0"]   = 0;
			def["PercIndexed1"]   = 0;
			def["PercIndexed2"]   = 0;
			def["PercIndexed3"]   = 0;
			def["PercIndexed4"]   = 0;
			def["PercIndexed5"]   = 0;
			def["PercIndexed6"]   = 0;
			def["PercIndexed7"]   = 0;
			def["Premium"]        = 100000m;
			def["Mode"]           = 0;

			result.Add(def);

			// Default Print Data

			Packet print = new Packet();
			print.Tag    = "OptPrint";

			print["PageCover"]      = 1;
			print["PageLedger"]     = 1;

			result.Add(print);

			// Attempt to load default form from the incoming profile for
			// this application. Form may not have a default name, in which case
			// the defaults above are used.

			String store = TheStore.DefName;
			// A non-empty default name replaces all the defaults above with the loaded list. If
			// the load throws, the catch leaves result holding the defaults and StoreName stays
			// empty.
			if(store.Length > 0)
			{
				try
				{
					result = FileStore.Load(TheStore.PathToStore,store);
					StoreName = store;
				}
				catch
				{
				}
			}

			// Normalize the form to load and load it.

			StoreReset();
			StoreArrayIn(result);
			return;
		}

		// CON: StoreLoad
		//
		// Event hander for backing store. Dialog with user to select a form
		// name to load. If a name is selected then load the form.
		//
		private void StoreLoad()
		{
			// An empty selection means the user chose nothing, and the current form is left
			// unchanged.
			String select = TheStore.Select(this,Init,GetLangElement(),GetFontFactor(GetFontSize()));
			if(select.Length > 0)
			{
				StoreReset();
				// StoreName is set only after the import, so it names the form now shown.
				ArrayList result = TheStore.Load(this,Init,GetLangElement(),GetFontFactor(GetFontSize()),select);
				StoreArrayIn(result);
				StoreName = select;
			}
			return;
		}


		// CON: StoreSave
		//
		// Event hander for backing store. Dialog with user to select a form
		// name or used the store name. Save the form under that name.
		//
		private bool StoreSave()
		{
			bool result = false;

			bool go = false;

			// A form that already has a name is saved under that name without asking. Otherwise
			// the user is asked, and an empty answer returns false with QuoteDirty unchanged.
			if(StoreName.Length > 0)
			{
				go = true;
				// Otherwise, use already defined storename
			}
			else
			{
				// Ask user for name.
				String name = TheStore.NameTag(this,Init,GetLangElement(),GetFontFactor(GetFontSize()));
				if(name.Length > 0)
				{
					StoreName = name;
					go = true;
				}
			}

			if(go)
			{
				// QuoteDirty is cleared and true returned once TheStore.Save returns.
				TheStore.Save(this,Init,GetLangElement(),GetFontFactor(GetFontSize()),StoreName, StoreArrayOut());
				QuoteDirty = false;
				result = true;
			}
			return result;
		}


		// CON: StoreSaveAs
		//
		// Event hander for backing store. Dialog with user to select a form
		// name. Save the form under that name.
		//
		private bool StoreSaveAs()
		{
			bool result = false;

			// Ask user for name.
			String name = TheStore.NameTag(this,Init,GetLangElement(),GetFontFactor(GetFontSize()));
			if(name.Length > 0)
			{
				StoreName = name;
				TheStore.Save(this,Init,GetLangElement(),GetFontFactor(GetFontSize()),StoreName, StoreArrayOut());
				QuoteDirty = false;
				result = true;
			}
			
			return result;
		}

		// CON: StoreArrayIn()
		// 
		// Import array of packets into UI.
		//
		private  void StoreArrayIn(ArrayList data)
		{
			// Entries that are not Packets, or that have no Tag, are skipped. Tags are trimmed and
			// upper-cased before matching, so " person " is treated as PERSON. Preview uses the
			// one-argument Import, and unknown tags are ignored.
			int count = data.Count;
			for(int i = 0; i < count; i++)
			{
				if(data[i] is Packet)
				{
					Packet packet = (Packet) data[i];

					if(packet.Tag != null)
					{
						switch(((string)packet.Tag).Trim().ToUpper())
						{
							case "PRODUCT":
								DataProduct.Import(packet,false);
								break;
							case "PERSON":
								DataPerson.Import(packet,false);
								break;
							case "IN":
								DataIn.Import(packet,false);
								break;
							case "OUT":
								DataOut.Import(packet,false);
								break;
							case "OPTPRINT":
								DataOptPrint.Import(packet,false);
								break;
							case "PREVIEW":
								DataPreview.Import(packet);
								break;
							default:
								break; // Silently ignore invalid type.
						}
					}
				}
			}

			// After the import, the agent tab is selected and everything is pushed to the
			// controls. QuoteDirty is cleared last, so the loaded form starts clean.
			TabMain.SelectedTab = PageAgent;

			PushAll();
			QuoteDirty = false;
			return;
		}

		// CON: StoreArrayOut()
		// 
		// Export UI into an array of packets.
		//
		private ArrayList StoreArrayOut()
		{
			// These six packets, in this order, make up the saved form. DataDescribe and
			// DataOptGraph are not included.
			ArrayList result = new ArrayList();
			result.Add(DataProduct);
			result.Add(DataPerson);
			result.Add(DataIn);
			result.Add(DataOut);
			result.Add(DataOptPrint);
			result.Add(DataPreview);
			return result;
		}

		// CON: PushAll()
		//
		// Update the user interface with the DataXXXX collections.
		//
		private void PushAll()
		{
			// lock_push is a counter rather than a flag, so nested PushAll calls still restore it
			// correctly.
			lock_push++;

			if(PanelAgentGroup.Enabled)
			{
				string agent_group = DataPerson.GetString("AgentGroup");
				string chosen = string.Empty;

				// The first group code is the default, and any case-insensitive match replaces it,
				// with the last match winning. With items A and B and a stored "b", chosen becomes
				// B. An empty list gives an empty group.
				int count = DropAgentGroup.Items.Count;
				for(int i = 0; i < count; i++)
				{
					string group_code = MyConvert.ToString(((ProfileItem)DropAgentGroup.Items[i]).ItemData);

					if(i == 0)
					{
						chosen = group_code; // Use first item by default.
					}

					if(string.Compare(agent_group,group_code,true) == 0)
					{
						chosen = group_code; // Use match, if any.
					}
				}
				TheGroup = chosen;
			}
			else
			{
				TheGroup = string.Empty;
			}

			ResolveTheGroup();

			if(PanelAgentGroup.Enabled)
			{
				TheAgency = DataPerson.GetString("AgentAgency");
			}
			else
			{
				TheAgency = string.Empty;
			}


			// HasFireLight is true only when the checkbox is enabled and the stored flag is also
			// set.
			HasFireLight = CheckFireLight.Enabled && DataIn.GetBoolean("HasFireLight");


			// Resolve Age

			if(DataPerson.TestValue("ClientDOB") == true)
			{
				TheAge.Changed(DataPerson.GetDateTime("ClientDOB"));
			}
			else
			{
				TheAge.Changed(DataPerson.GetInt32("ClientAge"));
			}

			// Resolve State
			TheState.Changed(TheState.GetStateItem(DropClientState,DataPerson.GetString("ClientStateCode")));

			// Resolve Product
			ShowProduct();

			// The packets are pushed in a fixed order, after group, agency, age, state and product
			// have been resolved.
			PushDataDescribe();
			PushDataPerson();
			PushDataProduct();
			PushDataIn();
			PushDataOptPrint();
			PushDataPreview();


			lock_push--;
			return;
		}

		// CON: TabReadAgent()
		//
		// Read the agent pane into a packet.
		//
		private Packet TabReadAgent()
		{
			Packet person = new Packet();

			string first = this.TextAgentNameFirst.Text.Trim();
			string middle = this.TextAgentNameMiddle.Text.Trim();
			string last = this.TextAgentNameLast.Text.Trim();

			// Both the normal and the reversed full name are stored next to the three trimmed
			// parts.
			string full    = PersonName.NameFull(first,middle,last);
			string reverse = PersonName.NameFullReverse(first,middle,last);

			person["AgentNameFirst"]  = first;
			person["AgentNameMiddle"] = middle;
			person["AgentNameLast"]   = last;
			person["AgentName"]       = full;
			person["AgentNameReverse"]= reverse;

			person["AgentGroup"]      = MyConvert.ToString(this.DropPull(this.DropAgentGroup));
			person["AgentAgency"]     = this.TextAgentAgency.Text.Trim();
			person["AgentAddress"]    = this.TextAgentAddress.Text.Trim();
			person["AgentCity"]       = this.TextAgentCity.Text.Trim();

			// The cast expects an item to be selected in DropAgentState, because the code and name
			// are read from it directly.
			StateItem state = (StateItem) this.DropAgentState.SelectedItem;
			person["AgentStateCode"]  = state.StateCode;
			person["AgentStateName"]  = state.StateName;

			person["AgentZip"]        = this.TextAgentZip.Text.Trim();
			person["AgentPhone"]      = this.TextAgentPhone.Text.Trim();
			person["AgentEMail"]      = this.TextAgentEMail.Text.Trim();
			person["AgentNumber"]     = this.TextAgentNumber.Text.Trim();
			person["AgentLicense"]    = this.TextAgentLicense.Text.Trim();

			return person;
		}

		// CON: TabWriteAgent()
		// 
		// Write the incoming packet into the agent pane.
		//
		private void TabWriteAgent(Packet p)
		{
			this.TextAgentNameFirst.Text   = p.GetString("AgentNameFirst");
			this.TextAgentNameMiddle.Text  = p.GetString("AgentNameMiddle");
			this.TextAgentNameLast.Text    = p.GetString("AgentNameLast");
			if(PanelAgentGroup.Enabled)
			{
				// The group list and the agency text are written only when their controls are
				// enabled. ResolveTheGroup runs in every case.
				DropFind(this.DropAgentGroup,p.GetString("AgentGroup"));
			}
			ResolveTheGroup();

			if(TextAgentAgency.Enabled)
			{
				this.TextAgentAgency.Text      = p.GetString("AgentAgency");
			}
			this.TextAgentAddress.Text     = p.GetString("AgentAddress");
			this.TextAgentCity.Text        = p.GetString("AgentCity");
			this.DropAgentState.SelectedItem = this.TheState.GetStateItem(this.DropAgentState,p.GetString("AgentStateCode"));  
			this.TextAgentZip.Text         = p.GetString("AgentZip");
			this.TextAgentPhone.Text       = p.GetString("AgentPhone");
			this.TextAgentEMail.Text       = p.GetString("AgentEMail");
			this.TextAgentNumber.Text      = p.GetString("AgentNumber");
			this.TextAgentLicense.Text     = p.GetString("AgentLicense");

			return;
		}
	
		// CON: TabReadClient()
		//
		// Read the client pane into a packet.
		//
		private Packet TabReadClient()
		{
			Packet person = new Packet();

			string first;
			string middle;
			string last;
			string full;
			string reverse;
			StateItem state;

			// Whichever of the Insured and Client pages is present is read. If both are present,
			// the Client values overwrite the Insured ones because they are read second. If
			// neither is present, the packet is empty.
			if(this.TabMain.TabPages.Contains(this.PageInsured) == true)
			{
				first   = this.TextInsuredNameFirst.Text.Trim();
				middle  = this.TextInsuredNameMiddle.Text.Trim();
				last    = this.TextInsuredNameLast.Text.Trim();
				full    = PersonName.NameFull(first,middle,last);
				reverse = PersonName.NameFullReverse(first,middle,last);

				person["ClientNameFirst"]    = first;
				person["ClientNameMiddle"]   = middle;
				person["ClientNameLast"]     = last;
				person["ClientName"]         = full;
				person["ClientNameReverse"]  = reverse;

				person["ClientAddress"]      = this.TextInsuredAddress.Text.Trim();
				person["ClientCity"]         = this.TextInsuredCity.Text.Trim();

				state = (StateItem) this.DropInsuredState.SelectedItem;
				person["ClientStateCode"]    = state.StateCode;
				person["ClientStateName"]    = state.StateName;

				person["ClientZip"]          = this.TextInsuredZip.Text.Trim();

				// ClientDOB is stored only when the checkbox is ticked. Its absence is what later
				// TestValue checks rely on to fall back to ClientAge.
				if(this.CheckInsuredDOB.Checked == true)
				{
					person["ClientDOB"] = this.DateInsuredDOB.Value;
				}

				person["ClientAge"]          = TextForm.GetInt32(this.TextInsuredAge.Text);
				if(this.RadioInsuredSexMale.Checked == true)
				{
					person["ClientSex"]      = 0; // Male
				}
				else
				{
					person["ClientSex"]      = 1; // Female
				}
			}
	
			if(this.TabMain.TabPages.Contains(this.PageClient) == true)
			{
				first   = this.TextClientNameFirst.Text.Trim();
				middle  = this.TextClientNameMiddle.Text.Trim();
				last    = this.TextClientNameLast.Text.Trim();
				full    = PersonName.NameFull(first,middle,last);
				reverse = PersonName.NameFullReverse(first,middle,last);

				person["ClientNameFirst"]    = first;
				person["ClientNameMiddle"]   = middle;
				person["ClientNameLast"]     = last;
				person["ClientName"]         = full;
				person["ClientNameReverse"]  = reverse;

				person["ClientAddress"]      = this.TextClientAddress.Text.Trim();
				person["ClientCity"]         = this.TextClientCity.Text.Trim();

				state = (StateItem) this.DropClientState.SelectedItem;
				person["ClientStateCode"]    = state.StateCode;
				person["ClientStateName"]    = state.StateName;

				person["ClientZip"]          = this.TextClientZip.Text.Trim();

				if(this.CheckClientDOB.Checked == true)
				{
					person["ClientDOB"] = this.DateClientDOB.Value;
				}

				person["ClientAge"]          = TextForm.GetInt32(this.TextClientAge.Text);
				if(this.RadioClientSexMale.Checked == true)
				{
					person["ClientSex"]      = 0; // Male
				}
				else
				{
					person["ClientSex"]      = 1; // Female
				}
			}

			return person;
		}

		// CON: TabWriteClient()
		// 
		// Write the incoming packet into the client pane.
		//
		private void TabWriteClient(Packet p)
		{
			// Age and date of birth are written from TheAge, not from the packet, so TheAge must
			// already have been set from this packet, as PushAll does.
			if(this.TabMain.TabPages.Contains(this.PageInsured) == true)
			{
				this.TextInsuredNameFirst.Text   = p.GetString("ClientNameFirst");
				this.TextInsuredNameMiddle.Text  = p.GetString("ClientNameMiddle");
				this.TextInsuredNameLast.Text    = p.GetString("ClientNameLast");
				this.TextInsuredAddress.Text     = p.GetString("ClientAddress");
				this.TextInsuredCity.Text        = p.GetString("ClientCity");
				this.DropInsuredState.SelectedItem = this.TheState.GetStateItem(this.DropInsuredState,p.GetString("ClientStateCode"));
				this.TextInsuredZip.Text         = p.GetString("ClientZip");

				if(p.TestValue("ClientDOB") == true)
				{
					this.DateInsuredDOB.Value        = this.TheAge.DOB;
					this.TextInsuredAge.Text         = TextForm.SetInteger(this.TheAge.AgeLast);
					this.CheckInsuredDOB.Checked     = true;
				}
				else
				{
					this.TextInsuredAge.Text         = TextForm.SetInteger(this.TheAge.AgeLast);
					this.CheckInsuredDOB.Checked     = false;
				}
				ResolveInsuredDOB();

				// Sex 0 selects male, and any other value selects female.
				if(p.GetInt32("ClientSex") == 0)
				{
					this.RadioInsuredSexMale.Checked    = true;
				}
				else
				{
					this.RadioInsuredSexFemale.Checked  = true;
				}
			}
		
			if(this.TabMain.TabPages.Contains(this.PageClient) == true)
			{
				this.TextClientNameFirst.Text   = p.GetString("ClientNameFirst");
				this.TextClientNameMiddle.Text  = p.GetString("ClientNameMiddle");
				this.TextClientNameLast.Text    = p.GetString("ClientNameLast");
				this.TextClientAddress.Text     = p.GetString("ClientAddress");
				this.TextClientCity.Text        = p.GetString("ClientCity");
				this.DropClientState.SelectedItem = this.TheState.GetStateItem(this.DropClientState,p.GetString("ClientStateCode"));
				this.TextClientZip.Text         = p.GetString("ClientZip");
				if(p.TestValue("ClientDOB") == true)
				{
					this.DateClientDOB.Value        = this.TheAge.DOB;
					this.TextClientAge.Text         = TextForm.SetInteger(this.TheAge.AgeLast);
					this.CheckClientDOB.Checked     = true;
				}
				else
				{
					this.TextClientAge.Text         = TextForm.SetInteger(this.TheAge.AgeLast);
					this.CheckClientDOB.Checked     = false;
				}
				ResolveClientDOB();
				if(p.GetInt32("ClientSex") == 0)
				{
					this.RadioClientSexMale.Checked    = true;
				}
				else
				{
					this.RadioClientSexFemale.Checked  = true;
				}
			}

			return;
		}


		// CON: PushDataDescribe()
		//
		// Push panel to user interface.
		//
		private void PushDataDescribe()
		{
			// The description text exists only in Remote mode. Other modes leave it alone.
			switch(this.Mode)
			{
				case ProdFormMode.Remote:
					this.TextDescription.Text = this.DataDescribe.GetString("Description");	
					break;
				default:
					break;
			}
			return;
		}

		// CON: PullDataDescribe()
		//
		// Pull user interface into panel.
		//
		private void PullDataDescribe(bool mute)
		{
			switch(Mode)
			{
				case ProdFormMode.Remote:
					DataDescribe.Reset();
					DataDescribe["Description"] = TextDescription.Text.Trim();

					break;
				default:
					break;
			}
		}

		// CON: PushDataPerson()
		//
		// Push panel to user interface.
		//
		private void PushDataPerson()
		{
			switch(Mode)
			{
				case ProdFormMode.Full:
				case ProdFormMode.Fast:
					this.TabWriteAgent(this.DataPerson);
					this.TabWriteClient(this.DataPerson);
					break;
				case ProdFormMode.Remote:
				{
						StringTable table = GetStringTable();
					
						// Remote mode shows a read-only summary: the name, a localized sex label,
						// and the age last birthday taken from TheAge.
						this.TextRemoteName.Text = DataPerson.GetString("ClientName");
						if(DataPerson.GetInt32("ClientSex") == 0)
						{
							TextRemoteSex.Text = table["SexMale"];
						}
						else
						{
							TextRemoteSex.Text = table["SexFemale"];
						}

						this.TextRemoteAge.Text  = TextForm.SetInteger(TheAge.AgeLast);

					}
					break;
				default:
					break;
			}
			return;
		}

		// CON: PullDataPerson()
		//
		// Pull user interface into panel.
		//
		private void PullDataPerson(bool mute)
		{
			switch(this.Mode)
			{
				case ProdFormMode.Full:
				case ProdFormMode.Fast:
					// The packet is rebuilt from scratch: SystemCode first, then the agent fields,
					// then the client fields. Remote and other modes leave DataPerson untouched.
					this.DataPerson.Reset();
					this.DataPerson["SystemCode"] = ServiceGate;
					this.DataPerson.Import(this.TabReadAgent());
					this.DataPerson.Import(this.TabReadClient());

					break;
				default:
					break;
			}
			return;
		}

		// CON: PushDataProduct()
		//
		// Push panel to user interface.
		//
		private void PushDataProduct()
		{
			// Only ProductIndex is used to reselect the product. The other product fields are
			// rebuilt by PullDataProduct.
			FindProduct(DataProduct.GetString("ProductIndex"));
		}

		// CON: PullDataProduct()
		//
		// Pull user interface into panel.
		//
		private void PullDataProduct(bool mute)
		{
			StringTable table = GetStringTable();

			// The product packet is refilled from the form's current company and product fields
			// before validation, so it is already updated even if the check below throws.
			this.DataProduct.Reset();
			this.DataProduct["CompanyIndex"] = this.CompIndex;
			this.DataProduct["CompanyName"]  = this.CompName;
			this.DataProduct["ProductIndex"] = this.ProdIndex;
			this.DataProduct["ProductName"]  = this.ProdName;
			this.DataProduct["ProductClass"] = this.ProdClass;
			this.DataProduct["ProductType"]  = this.ProdType;
			this.DataProduct["ProductApp"]   = this.ProdApp;

			// Does profile limit use to specified agency? If so, make
			// sure the agency field is not empty.

			bool restrict = false;
			// Agency filtering is on when either FilterAgencyOn or FilterAgencyOff is non-empty in
			// the profile.
			if(Profile.GetString("FilterAgencyOn").Length > 0 || Profile.GetString("FilterAgencyOff").Length > 0 )
			{
				restrict = true;
			}

			// With mute false, a blank agency throws a Validation pointing at TextAgentAgency.
			// With mute true, the check is skipped.
			if(restrict && this.TheAgency.Trim().Length == 0 && mute == false)
			{
				throw new Validation(table["ValidProdFilter"],this.TextAgentAgency);
			}

			return;
		}
	}
}

/*
 * Event handlers for the FormEIA input form, part of a class derived from Library.ProdForm. Most
 * change handlers call NoValue first and then, where needed, a Resolve or Setup method that
 * updates the dependent controls. Leave handlers clamp and reformat typed values and keep paired
 * controls in step: date of birth with age, the insured and client state lists with the property
 * state list, and rider age with rider year. Insured and client ages go through the shared TheAge
 * object and EventNewAge, and the property state goes through TheState and EventNewState. The
 * premium and withdrawal text boxes fill the MP and MW arrays, modal dialogs edit those arrays,
 * and the Find buttons hand DoFind a mode code and a per-age mask.
 */
using System;
using System.Drawing;
using System.Xml;
using System.Windows.Forms;
using System.IO;
using System.Resources;
using System.Collections;
using System.Diagnostics;
using Library;

namespace FormEIA
{
	public partial class FormEIA:Library.ProdForm
	{
        private void TextOwn2NameLast_TextChanged(object sender, System.EventArgs e)
        {
			NoValue();
        }
        
        private void CheckOwn2DOB_CheckedChanged(object sender, System.EventArgs e)
        {
			NoValue();
			ResolveOwn2DOB();
        }
        
        private void DateOwn2DOB_ValueChanged(object sender, System.EventArgs e)
        {
			NoValue();
        }
        
        private void DateOwn2DOB_Leave(object sender, System.EventArgs e)
        {
			// The second owner's age is worked out locally through PersonAge. It does not go
			// through the shared TheAge, so EventNewAge is not raised.
			DateTime dob = DateOwn2DOB.Value;
			int age = PersonAge.CalcAgeLast(dob);
			string val = TextForm.SetInteger(age);
			// The text is written only when the formatted age differs from what the box already
			// shows.
			if (TextOwn2Age.Text != val)
			{
				TextOwn2Age.Text = val;
			}
        }
        
        private void TextOwn2Age_TextChanged(object sender, System.EventArgs e)
        {
			NoValue();
        }
        
        private void TextOwn2Age_Leave(object sender, System.EventArgs e)
        {
			// GetInt32 parses the typed text and SetInteger formats it back, so val is the
			// normalized form of whatever was typed.
			int age = TextForm.GetInt32(TextOwn2Age.Text);
			string val = TextForm.SetInteger(age);
			// The DOB is recalculated only when it gives another age than the typed one. Leaving
			// the box with the age left alone keeps the existing date.
			if (TextOwn2Age.Text != val || PersonAge.CalcAgeLast(DateOwn2DOB.Value) != age)
			{
				// Normalizes the text, then derives a date of birth from the age alone. The date
				// is assigned only when it differs, which avoids a needless ValueChanged and
				// NoValue.
				TextOwn2Age.Text = val;
				DateTime dob = PersonAge.CalcDateOfBirth(age);
				if (DateOwn2DOB.Value != dob)
				{
					DateOwn2DOB.Value = dob;
				}
			}
        }
        
        private void RadioOwn2SexMale_CheckedChanged(object sender, System.EventArgs e)
        {
			NoValue();
        }
        
        private void RadioOwn2SexFemale_CheckedChanged(object sender, System.EventArgs e)
        {
			NoValue();
        }
        
        private void TextInsuredNameFirst_TextChanged(object sender, System.EventArgs e)
        {
			NoValue();
        }
        
        private void TextInsuredNameMiddle_TextChanged(object sender, System.EventArgs e)
        {
			NoValue();
        }
        
        private void TextInsuredNameLast_TextChanged(object sender, System.EventArgs e)
        {
			NoValue();
        }
        
        private void TextInsuredAddress_TextChanged(object sender, System.EventArgs e)
        {
			NoValue();
        }
        
        private void TextInsuredCity_TextChanged(object sender, System.EventArgs e)
        {
			NoValue();
        }
        
        private void DropInsuredState_SelectedIndexChanged(object sender, System.EventArgs e)
        {
			NoValue();
			// Mirrors the insured state into the property state list. That fires
			// DropPropState_SelectedIndexChanged, which updates TheState.
			DropPropState.SelectedIndex = DropInsuredState.SelectedIndex;
        }
        
        private void TextInsuredZip_TextChanged(object sender, System.EventArgs e)
        {
			NoValue();
        }
        
        private void CheckInsuredDOB_CheckedChanged(object sender, System.EventArgs e)
        {
			NoValue();
			ResolveInsuredDOB();
        }
        
        private void DateInsuredDOB_ValueChanged(object sender, System.EventArgs e)
        {
			NoValue();
        }
        
        private void DateInsuredDOB_Leave(object sender, System.EventArgs e)
        {
			// TheAge is shared with the client age handlers. Changed reports whether the new date
			// alters the stored age, and only then are the age box and EventNewAge updated.
			if (TheAge.Changed(DateInsuredDOB.Value))
			{
				TextInsuredAge.Text = TextForm.SetInteger(TheAge.AgeLast);
				EventNewAge();
			}
        }
        
        private void TextInsuredAge_TextChanged(object sender, System.EventArgs e)
        {
			NoValue();
        }
        
        private void TextInsuredAge_Leave(object sender, System.EventArgs e)
        {
			// Rewrites the box in normalized form first, so the value passed to TheAge.Changed is
			// the same one the user now sees.
			TextInsuredAge.Text = TextForm.SetInteger(TextForm.GetInt32(TextInsuredAge.Text));
			if (TheAge.Changed(TextForm.GetInt32(TextInsuredAge.Text)))
			{
				EventNewAge();
			}
        }
        
        private void RadioInsuredSexMale_CheckedChanged(object sender, System.EventArgs e)
        {
			NoValue();
        }
        
        private void RadioInsuredSexFemale_CheckedChanged(object sender, System.EventArgs e)
        {
			NoValue();
        }
        
        private void CheckHasIns2_CheckedChanged(object sender, System.EventArgs e)
        {
			NoValue();
			ResolveHasIns2();
        }
        
        private void TextIns2NameFirst_TextChanged(object sender, System.EventArgs e)
        {
			NoValue();
        }
        
        private void TextIns2NameMiddle_TextChanged(object sender, System.EventArgs e)
        {
			NoValue();
        }
        
        private void TextIns2NameLast_TextChanged(object sender, System.EventArgs e)
        {
			NoValue();
        }
        
        private void CheckIns2DOB_CheckedChanged(object sender, System.EventArgs e)
        {
			NoValue();
			ResolveIns2DOB();
        }
        
        private void DateIns2DOB_ValueChanged(object sender, System.EventArgs e)
        {
			NoValue();
        }
        
        private void DateIns2DOB_Leave(object sender, System.EventArgs e)
        {
			// Same local DOB-to-age sync as the second owner, with no TheAge or EventNewAge
			// involvement.
			DateTime dob = DateIns2DOB.Value;
			int age = PersonAge.CalcAgeLast(dob);
			string val = TextForm.SetInteger(age);
			if (TextIns2Age.Text != val)
			{
				TextIns2Age.Text = val;
			}
        }
        
        private void TextIns2Age_TextChanged(object sender, System.EventArgs e)
        {
			NoValue();
        }
        
        private void TextIns2Age_Leave(object sender, System.EventArgs e)
        {
			int age = TextForm.GetInt32(TextIns2Age.Text);
			string val = TextForm.SetInteger(age);
			// A recalculated date of birth is written only if the text was not in normalized form
			// or the current date gives a different age. An untouched age keeps its exact date.
			if (TextIns2Age.Text != val || PersonAge.CalcAgeLast(DateIns2DOB.Value) != age)
			{
				TextIns2Age.Text = val;
				DateTime dob = PersonAge.CalcDateOfBirth(age);
				if (DateIns2DOB.Value != dob)
				{
					DateIns2DOB.Value = dob;
				}
			}
        }
        
        private void RadioIns2SexMale_CheckedChanged(object sender, System.EventArgs e)
        {
			NoValue();
        }
        
        private void RadioIns2SexFemale_CheckedChanged(object sender, System.EventArgs e)
        {
			NoValue();
        }
        
        private void TextClientNameFirst_TextChanged(object sender, System.EventArgs e)
        {
			NoValue();
        }
        
        private void TextClientNameMiddle_TextChanged(object sender, System.EventArgs e)
        {
			NoValue();
        }
        
        private void TextClientNameLast_TextChanged(object sender, System.EventArgs e)
        {
			NoValue();
        }
        
        private void TextClientAddress_TextChanged(object sender, System.EventArgs e)
        {
			NoValue();
        }
        
        private void TextClientCity_TextChanged(object sender, System.EventArgs e)
        {
			NoValue();
        }
        
        private void DropClientState_SelectedIndexChanged(object sender, System.EventArgs e)
        {
			NoValue();
			// The client state also drives the property state list, the same way the insured state
			// does.
			DropPropState.SelectedIndex = DropClientState.SelectedIndex;
        }
        
        private void TextClientZip_TextChanged(object sender, System.EventArgs e)
        {
			NoValue();
        }
        
        private void CheckClientDOB_CheckedChanged(object sender, System.EventArgs e)
        {
			NoValue();
			ResolveClientDOB();
        }
        
        private void DateClientDOB_ValueChanged(object sender, System.EventArgs e)
        {
			NoValue();
        }
        
        private void DateClientDOB_Leave(object sender, System.EventArgs e)
        {
			// The client date feeds the same TheAge object as the insured date, so either one can
			// raise EventNewAge.
			if (TheAge.Changed(DateClientDOB.Value))
			{
				TextClientAge.Text = TextForm.SetInteger(TheAge.AgeLast);
				EventNewAge();
			}
        }
        
        private void TextClientAge_TextChanged(object sender, System.EventArgs e)
        {
			NoValue();
        }
        
        private void TextClientAge_Leave(object sender, System.EventArgs e)
        {
			// The text is normalized before the comparison, as in the insured age handler.
			TextClientAge.Text = TextForm.SetInteger(TextForm.GetInt32(TextClientAge.Text));
			if (TheAge.Changed(TextForm.GetInt32(TextClientAge.Text)))
			{
				EventNewAge();
			}
        }
        
        private void RadioClientSexMale_CheckedChanged(object sender, System.EventArgs e)
        {
			NoValue();
        }
        
        private void RadioClientSexFemale_CheckedChanged(object sender, System.EventArgs e)
        {
			NoValue();
        }
        
        private void DropPropState_SelectedIndexChanged(object sender, System.EventArgs e)
        {
			NoValue();
			// The selected item is cast to StateItem. EventNewState runs only when TheState
			// reports an actual change.
			if (TheState.Changed((StateItem)DropPropState.SelectedItem))
			{
				// Event not associated with the state dropdown.
				// However, the state should be updated so that it
				// can be applied to present or export functions.
                EventNewState();
            }
        }
        
        private void TextDescription_TextChanged(object sender, System.EventArgs e)
        {
			NoValue();
        }
        
        private void DropProduct_SelectedIndexChanged(object sender, System.EventArgs e)
        {
			int i, iSize;
			// The product index is read from the selected ProductItem and matched
			// case-insensitively against each profile record's "Index" value.
			string prod_index = ((ProductItem)DropProduct.SelectedItem).ProdIndex;

			// Root is cleared before ListRecord so the listing is taken with an empty root, not
			// with whichever record was selected last.
			Profile.Root = string.Empty;
			string[] list_profile = Profile.ListRecord(string.Empty);
			

			iSize = list_profile.Length;
			for (i = 0; i < iSize; i++)
			{
				Profile.Root = list_profile[i];
				if (String.Compare(Profile.GetString("Index"), prod_index, true) == 0)
				{
					// On a match the loop stops with Profile.Root left on that record. With no
					// match, Root stays on the last record listed, or stays empty if there are
					// none.
					break;
				}
			}

            // ProductSetup runs with Profile.Root left wherever the search stopped.
            ProductSetup();

        }
     
     
        private void LinkSolution_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
			int i, iSize;
			string form_name = "SolutionForm";
			// The solution form is loaded from SolutionForm.dll under RPath. If that file is
			// absent the click does nothing.
			string file_path = RPath + form_name + ".dll";
			
			if (File.Exists(file_path))
			{
				Packet initi = new Packet();
				Packet parms = new Packet();
				Packet pargs = new Packet();
				Packet pdata = new Packet();
				Packet pfile = new Packet();

				// Both pulls come before the Import and GetBoolean calls below, because parms is
				// built from DataPerson and DataIn.
				PullDataPerson(true);
				PullDataIn(true);
				
				parms.Import(DataPerson);
				parms["HomeOffice"] = DataIn.GetBoolean("HomeOffice");
				parms["Debug"] = DataIn.GetBoolean("Debug");
				parms["RiderOptionSingle"] = "LifeOwner";
				parms["RiderOptionJoint"] = "LifeOwnerSpouse";
					
				Packet prof_spec = new Packet();
				prof_spec["RPath"] = RPath;
				prof_spec["Profiles"] = "Product";
				if (this.ListIndex.Length > 0)
				{
					prof_spec["ListIndex"] = this.ListIndex;	
				}
				// The data-pool spec tells the solution form where the product profiles live.
				// ListIndex is passed only when it is non-empty.
				parms["DataPool"] = prof_spec;
				parms["Type"] = DataIn.GetInt32("Type");
					
				// Previous solution inputs are passed in through pargs. The dialog can change
				// pargs, and it is stored back into DataIn["SolutionIn"] on OK.
				pargs.Import(DataIn.GetPacket("SolutionIn"));
				
				Canvas graph = new Canvas();
				ArrayList note = new ArrayList();
				if (BaseFormLoad.Invoke(RPath, form_name, this, BaseFormMode.Modal, initi, parms, pargs, pdata, pfile, graph, note, this.Init, this.p_setup, this.s_list) == DialogResult.OK)
				{
					string prod_index;
					Packet setup = new Packet();
					// "Selection" holds the ID the user picked. It is matched case-insensitively
					// against each "DataResult" entry, and if none matches, setup stays a new
					// empty Packet.
					prod_index = pargs.GetString("Selection");
					
					if (pdata.TestArray("DataResult"))
					{
						iSize = pdata.SizeArray("DataResult");
						for (i = 0; i < iSize; i++)
						{
							Packet item = pdata.GetPacket("DataResult", i);
							if (String.Compare(prod_index, item.GetString("ID"), true) == 0)
							{
								setup = item;
								break;
							}
						}
					}

					// *** Set Solution State ***
					FindProduct(setup.GetString("ProductIndex"));
					// Applying a solution resets the premium mode and withdrawal settings, and
					// zeroes MP and MW for every age from AgeStart up to, but not including,
					// AgeExpire.
					DataIn["Premium"] = setup.GetDecimal("Premium");
					
					DataIn["ModePrem"] = 0;
					for (i = this.AgeStart; i < this.AgeExpire; i++)
					{
						DataIn["MP", i] = 0;
					}

					DataIn["WithType"] = String.Empty;
					DataIn["ModeWith"] = 0;
					for (i = this.AgeStart; i < this.AgeExpire; i++)
					{
						DataIn["MW", i] = 0;
					}

					// An empty StrategyTag falls back to "FR". An "FR" tag sets PercDeclared to
					// 100, and any other tag sets it to 0.
					string strategy_tag = "FR";
					if (setup.GetString("StrategyTag").Length > 0)
					{
						strategy_tag = setup.GetString("StrategyTag");
					}
					if (String.Compare(strategy_tag, "FR", true) == 0)
					{
						DataIn["PercDeclared"] = 100m;
					}
					else
					{
						DataIn["PercDeclared"] = 0m;
					}
					
					// Each indexed strategy whose tag matches gets 100 percent and the rest get 0.
					// If two strategies share the tag, both get 100.
					iSize = ListIndexed.Count;
					for (i = 0; i < iSize; i++)
					{
						Packet strat = (Packet)ListIndexed[i];
						if (String.Compare(strategy_tag, strat.GetString("StrategyTag"), true) == 0)
						{
							DataIn["PercIndexed", i] = 100m;
						}
						else
						{
							DataIn["PercIndexed", i] = 0m;
						}
					}

					int income_mode = 0;
					// A non-empty rider code switches IncomeMode to 1 and copies the rider fields.
					// Spouse fields are copied only when HasJoint is set, and the spouse DOB only
					// when JointDOB has a value.
					if (setup.GetString("RiderCode").Length > 0)
					{
						income_mode = 1;
						DataIn["LIBRCode"] = setup.GetString("RiderCode");
						if (pargs.GetBoolean("HasJoint"))
						{
							DataIn["LIBRSpouseNameFirst"] = pargs.GetString("JointNameFirst");
							DataIn["LIBRSpouseNameMiddle"] = pargs.GetString("JointNameMiddle");
							DataIn["LIBRSpouseNameLast"] = pargs.GetString("JointNameLast");
							DataIn["LIBRSpouseName"] = pargs.GetString("JointName");
							if (pargs.TestValue("JointDOB"))
							{
								DataIn["LIBRSpouseDOB"] = pargs.GetDateTime("JointDOB");
							}
							DataIn["LIBRSpouseAge"] = pargs.GetInt32("JointAge");
							DataIn["LIBRSpouseSex"] = pargs.GetInt32("JointSex");
						}
						DataIn["LIBROption"] = setup.GetString("RiderOption");
						DataIn["LIBRAge"] = setup.GetInt32("RiderAge");
					}
					DataIn["IncomeMode"] = income_mode;
					DataIn["SolutionIn"] = pargs;
					
					
					// PushDataIn runs last so every value set above is applied together.
					PushDataIn();

				}

			}
        }
     
        private void GridProduct_FontChanged(object sender, System.EventArgs e)
        {
			// A font change on the product grid redraws it.
			DrawProduct();
        }
        
        private void RadioType0_CheckedChanged(object sender, System.EventArgs e)
        {
			NoValue();
			// Both type radios and the tax list share this sequence: NoValue, then
			// ResolveCanStretchRMD, then SetupWithdrawal.
			ResolveCanStretchRMD();
			SetupWithdrawal();
       }
        
        private void RadioType1_CheckedChanged(object sender, System.EventArgs e)
        {
			NoValue();
			ResolveCanStretchRMD();
			SetupWithdrawal();
        }

        private void DropTax_SelectedIndexChanged(object sender, System.EventArgs e)
        {
			NoValue();
			ResolveCanStretchRMD();
			SetupWithdrawal();
        }
        
        private void CheckStretchRMD_CheckedChanged(object sender, System.EventArgs e)
        {
			NoValue();
			// Changing the stretch option also reruns IncomeSetup after the withdrawal setup.
			ResolveHasStretchRMD();
			SetupWithdrawal();
			IncomeSetup();
        }
        
        private void GridStrategy_CellOver(int x, int y)
        {
			// mouse_over is the index of the hovered input cell, or -1 for none. GridInputTarget
			// returns -1 when (x, y) is not an input cell.
			int i = GridInputTarget(x, y);

			if (i == -1)
			{
				if (mouse_over != -1)
				{
					// Leaving all input cells clears mouse_over and the cursor, then redraws the
					// cell that was previously hovered.
					int i_off = mouse_over;
					mouse_over = -1;
					this.Cursor = null;
					ResolvePercent(i_off);
				}
				return;
			}
			
			if (mouse_over != -1)
			{
				int i_off = mouse_over;
				// Moving from one input cell to another, for example from 2 to 3, sets mouse_over
				// to 3 and redraws both 2 and 3. Staying on the same cell redraws it twice.
				mouse_over = i;
				ResolvePercent(i_off);
				ResolvePercent(i);
				this.Cursor = Cursors.Hand;
			}
			else
			{
				mouse_over = i;
				ResolvePercent(i);
				this.Cursor = Cursors.Hand;
			}
        }
        
        private void GridStrategy_CellClick(int x, int y, Rectangle cell_rectangle, Point mouse_offset, MouseButtons mouse_button)
        {

			// The hover logic runs first so mouse_over reflects the clicked cell even if no hover
			// event came before the click.
			GridStrategy_CellOver (x, y);

			if (mouse_over != -1)
			{
				int i = mouse_over;
				switch (mouse_button)
				{
					case MouseButtons.Left:
						// A left click opens the input editor on the hovered cell. A right click
						// does nothing.
						GridInputOpen(i);
						break;
					case MouseButtons.Right:
						break;
				}
			}

        }
        
        private void GridStrategy_Scrolled()
        {
			// Any scroll of the strategy grid closes an open input editor.
			GridInputClose();
        }
        
        private void GridStrategy_FontChanged(object sender, System.EventArgs e)
        {
			// The editor is closed before the redraw on a font change.
			GridInputClose();
			DrawStrategy();
        }
        
        private void TextPremSingle_TextChanged(object sender, System.EventArgs e)
        {
			NoValue();
        }
        
        private void TextPremSingle_Leave(object sender, System.EventArgs e)
        {
			// Negative entries become 0. For example, "-50" is shown as 0 formatted as dollars
			// with 2 decimals, then IncomeSetup runs.
			decimal val = System.Math.Max(0m, TextForm.GetDecimal(TextPremSingle.Text));
			TextPremSingle.Text = TextForm.SetDollar(val, 2);
			IncomeSetup();


        }
        
        private void PushFindPremSingle_Click(object sender, System.EventArgs e)
        {
			FormFindSingle find;
			XmlElement lang_element;

			find = new FormFindSingle(GetFontFactor (GetFontSize()), this.AgeStart, this.AgeExpire);
			
			// *** Form Find Setup ***
			lang_element = GetLangElement();
			if (lang_element != null)
			{
				LangManager.PullControl (lang_element, find);
			}
			find.Init.Parent = this.Init;

			if (find.ShowDialog(this) == DialogResult.OK)
			{
				int basis = find.Basis;
				int target_age = find.TargetAge;
				decimal target_val = find.TargetAmount;
				// Mode 0 solves the single premium. No per-age mask is passed, so the fourth
				// argument is null.
				DoFind(0, basis, 0, target_age, target_val, null);
			}

        }
        
        private void DropPremMode_SelectedIndexChanged(object sender, System.EventArgs e)
        {
			NoValue();
        }
        
        private void TextPremFlexible_TextChanged(object sender, System.EventArgs e)
        {
			NoValue();
        }
        
        private void TextPremFlexible_Leave(object sender, System.EventArgs e)
        {
			// *** This action updates the amount array ***
			decimal val;
			// The fill range ends at AgeExpire, or earlier when YearsPrem is positive. With
			// AgeStart 60, AgeExpire 100 and YearsPrem 10, slots 60 to 69 get val, and later slots
			// keep their old values.
			int i;
			int i_target_stop;
			val = System.Math.Max(0m, TextForm.GetDecimal(TextPremFlexible.Text));
			i_target_stop = this.AgeExpire;
			if (YearsPrem > 0)
			{
				i_target_stop = Math.Min(i_target_stop, AgeStart + YearsPrem);
			}
			for (i = this.AgeStart; i < i_target_stop; i++)
			{
				MP[i] = val;
			}
			ShowArrayMP();
        }

        private void PushViewPremFlexible_Click(object sender, System.EventArgs e)
        {
			int i;
			StringTable strtab = GetStringTable();
			FormViewOutlay view;
			XmlElement lang_element;
			
			view = new FormViewOutlay(GetFontFactor(GetFontSize()));
			lang_element = GetLangElement();
			if (lang_element != null)
			{
				LangManager.PullControl (lang_element, view);
			}
			view.Text = strtab["ViewMPCaption"];
			view.Init.Parent = this.Init;

			int i_start;
			int i_stop;
			i_start = this.AgeStart;
			// i_stop is inclusive, so this is the same age range that TextPremFlexible_Leave
			// fills. In the 60/100/10 example it runs from 60 to 69.
			i_stop = this.AgeExpire - 1;
			if (YearsPrem > 0)
			{
				i_stop = Math.Min(i_stop, AgeStart + YearsPrem - 1);
			}


			
			view.Reset (i_start, i_stop);
			view.Add(strtab["ViewMPAmount"], 1, 2, 0m, decimal.MaxValue);
			for (i = i_start; i <= i_stop; i++)
			{
				view[0, i] = this.MP[i];
			}
			
			if (view.ShowDialog(this) == DialogResult.OK)
			{
				// Edits are copied back into MP only on OK. Cancel leaves MP unchanged.
				NoValue();
				for (i = i_start; i <= i_stop; i++)
				{
					this.MP[i] = view[0, i];
				}
				ShowArrayMP();
			}


        }
        
        private void PushFindPremFlexible_Click(object sender, System.EventArgs e)
        {
			int i;

			StringTable strtab = GetStringTable();
			FormFindOutlay find;
			XmlElement lang_element;
			
			find = new FormFindOutlay(GetFontFactor(GetFontSize()), this.AgeStart, this.AgeExpire);
			lang_element = GetLangElement();
			if (lang_element != null)
			{
				LangManager.PullControl (lang_element, find);
			}
			find.Text = strtab["FindMPCaption"];
			find.Init.Parent = this.Init;

			int i_start;
			int i_stop;
			i_start = this.AgeStart;
			i_stop 	= this.AgeExpire - 1;
			if (YearsPrem > 0)
			{
				i_stop = Math.Min(i_stop, AgeStart + YearsPrem - 1);
			}


			
			find.Reset (i_start, i_stop);

			ArrayList prepend = new ArrayList();
			// The prepend entry is a label, a tab, then -1. Choosing it puts -1 in a cell, and
			// such cells mark the ages to solve for.
			prepend.Add(strtab["FindKey"] + "\t-1");
			find.Add(strtab["ViewMPAmount"], 1, 2, 0m, decimal.MaxValue, prepend);

			for (i = i_start; i <= i_stop; i++)
			{
				find[0, i] = this.MP[i];
			}

			if (find.ShowDialog(this) == DialogResult.OK)
			{
				int basis = find.Basis;
				int target_age = find.TargetAge;
				decimal target_val = find.TargetAmount;
				// find_age is indexed by age like MP. Only cells left negative in the dialog are
				// set true, and DoFind mode 1 solves the flexible premium at those ages.
				bool[] find_age = new bool[MP.Length];
				for (i = i_start; i <= i_stop; i++)
				{
					if (find[0, i] < 0)
					{
						find_age[i] = true;
					}
				}
				DoFind(1, basis, 0, target_age, target_val, find_age);
			}
        }

     
        private void PushRollRet_Click(object sender, System.EventArgs e)
        {
			int iSize;
			int i;
			bool bFail = false;
			ArrayList arrAllocation = new ArrayList();
			// Only strategies with a positive Percent go into the allocation list, each as a Tag
			// and Percent pair.
			for (iSize = ListIndexed.Count, i = 0; i < iSize; i++)
			{
				Packet item = (Packet)ListIndexed[i];
				string str_tag = item.GetString("StrategyTag");
				decimal dec_perc = item.GetDecimal("Percent");
				if (dec_perc > 0m)
				{
					Packet item_alloc = new Packet();
					item_alloc["Tag"] = str_tag;
					item_alloc["Percent"] = dec_perc;
					arrAllocation.Add(item_alloc);
				}
			}
			// With no positive allocation, a warning is shown and no calculation runs.
			if (arrAllocation.Count == 0)
			{
				StringTable strtab = GetStringTable();
				string heading = strtab["ValidHeading"];
				string message = strtab["ValidRollRetPercent"];
				MyMessageBox.Show(this, message, heading, MessageBoxButtons.OK, MessageBoxIcon.Warning, GetFontFactor(GetFontSize()), GetLangElement());
				bFail = true;
			}

			if (bFail == false)
			{
				this.Cursor = Cursors.WaitCursor;

				Packet calc_drv = new Packet();
				Packet calc_parm = new Packet();
				Packet calc_data = new Packet();
				Packet print_opt = new Packet();
				
				// The agency profile is driven by the driver agent.	
				calc_drv["AgentAgency"] = TheAgency;
				
				// Client Identity
				if (TheAge.HasDOB)
				{
					// ClientDOB is sent only when TheAge has a date of birth. ClientAge is always
					// sent.
					calc_drv["ClientDOB"] = TheAge.DOB;
				}
				calc_drv["ClientAge"] = TheAge.AgeLast;
				calc_drv["ClientStateCode"] = TheState.StateCode;
				calc_drv["ClientStateName"] = TheState.StateName;
				
				calc_parm["Venue"] = "Windows";
				calc_parm["Host"] = "FormFIA.dll";
				calc_parm["Version"] = this.VNum;
				calc_parm["HomeOffice"] = this.IsHomeOffice;
				calc_parm["Debug"]= this.IsDebug;
				
				calc_parm["DateOfProposal"] = DateTime.Today;
				calc_parm["PropStateCode"] = TheState.StateCode;
				calc_parm["PropStateName"] = TheState.StateName;

				calc_parm["Type"] = GetTheType();
				// The premium is read from the single-premium text box as currently shown.
				calc_parm["Premium"] = TextForm.GetDecimal(TextPremSingle.Text);
				
				calc_parm.PushArrayList("Allocation", arrAllocation);
				
				print_opt["PageCover"] = 0;
				print_opt["PageReport"] = 1;
				print_opt["PageGraph"] = 0;
		
				// The calculation fills calc_data first. The print step then receives the same
				// packets and draws into paint.
				ProdCalcLoad.Invoke(this.RPath, "RollRetCalc", this.Profile, calc_drv, calc_parm, calc_data, "Values");

				Canvas paint = new Canvas();
				ProdPrintLoad.Invoke(this.RPath, "RollRetPrint", this.Profile, calc_drv, calc_parm, calc_data, print_opt, paint);

				// The wait cursor is cleared before the output dialog opens.
				this.Cursor = null;
				FormOutput output = new FormOutput(FormOutputMode.ModalDLL);
				XmlElement lang_element = GetLangElement();
				if (lang_element != null)
				{
					LangManager.PullControl (lang_element, output);
				}
				output.Text = "Indexed Strategy Rolling Returns";
				output.Init.Parent = this.Init;
				output.TheCanvas = paint;
				output.ShowDialog(this);

				if (this.IsDebug)
				{
					// In debug mode, a debug file named in calc_data is shown and then deleted,
					// but only if the path is non-empty and the file exists.
					string debug_path = calc_data.GetString("Debug");
					if ((debug_path.Length > 0 && File.Exists (debug_path)))
					{
						FormDebug debug = new FormDebug(GetFontFactor(GetFontSize()));
						debug.Init.Parent = this.Init;
						debug.FileLoad (debug_path);
						debug.ShowDialog(this);
						File.Delete (debug_path);
					}
				}

			}


        }
 
        private void DropWithType_SelectedIndexChanged(object sender, System.EventArgs e)
        {
			// A change of withdrawal type calls ResolveWithType without calling NoValue first.
			ResolveWithType();
        }
        
        private void DropWithMode_SelectedIndexChanged(object sender, System.EventArgs e)
        {
			NoValue();
        }
        
        private void TextWithAmount_TextChanged(object sender, System.EventArgs e)
        {
			NoValue();
        }
        
        private void TextWithAmount_Leave(object sender, System.EventArgs e)
        {
			// *** This action updates the amount array ***
			decimal val = System.Math.Max(0m, TextForm.GetDecimal(TextWithAmount.Text));
			// Negative amounts become 0. Every slot from AgeStart to AgeExpire minus 1 gets the
			// value, with no YearsPrem limit, and the box text is not reformatted.
			for (int i = this.AgeStart; i < this.AgeExpire; i++)
			{
				MW[i] = val;
			}
			ShowArrayMW();

        }
        
        private void TextWithRate_TextChanged(object sender, System.EventArgs e)
        {
			NoValue();
        }
        
        private void TextWithRate_Leave(object sender, System.EventArgs e)
        {
			// *** This action updates the amount array ***
			decimal val_min = 0m;
			// The rate is clamped to 0 through 100 before filling MW. For example, 150 becomes 100
			// and -5 becomes 0.
			decimal val_max = 100m;
			decimal val = System.Math.Max(val_min, System.Math.Min(val_max, TextForm.GetDecimal(TextWithRate.Text)));
			for (int i = this.AgeStart; i < this.AgeExpire; i++)
			{
				MW[i] = val;
			}
			ShowArrayMW();

        }
        
        private void PushViewWith_Click(object sender, System.EventArgs e)
        {
			int i;
			StringTable strtab = GetStringTable();
			ArrayList prepend = new ArrayList();
			int view_type = 0;
			decimal view_min = 0m;
			decimal view_max = 0m;

			// Setup prepend based on withdrawal type.
			object with_type = DropPull(DropWithType);
			// Amount allows 0 to 100,000,000 and Rate allows 0 to 100. Interest, Free and RMD keep
			// type 0 and offer a $0.00 entry plus a -1 entry. Any other type, or no selection,
			// keeps the defaults with no prepend.
			if (with_type != null)
			{
				switch (with_type.ToString())
				{
					case "Amount":
						view_type = 1;
						view_min = 0m;
						view_max = 100000000m;
						break;
					case "Rate":
						view_type = 2;
						view_min = 0m;
						view_max = 100m;
						break;
					case "Interest": 
						prepend.Add("$0.00\t0");
						prepend.Add(strtab["WithTypeInterest"] + "\t-1");
						break;
					case "Free":
						prepend.Add("$0.00\t0");
						prepend.Add(strtab["WithTypeFree"] + "\t-1");
						break;
					case "RMD":
						prepend.Add("$0.00\t0");
						prepend.Add(strtab["WithTypeRMD"] + "\t-1");
						break;
				}
			}

			FormViewOutlay view;
			XmlElement lang_element;
			
			view = new FormViewOutlay(GetFontFactor(GetFontSize()));
			lang_element = GetLangElement();
			if (lang_element != null)
			{
				LangManager.PullControl (lang_element, view);
			}
			view.Text = strtab["ViewMWCaption"];
			view.Init.Parent = this.Init;

			int i_start;
			int i_stop;
			i_start = this.AgeStart;
			i_stop = this.AgeExpire - 1;
			view.Reset (i_start, i_stop);
			view.Add(strtab["ViewMWAmount"], view_type, 2, view_min, view_max, prepend);
			for (i = this.AgeStart; i < this.AgeExpire; i++)
			{
				view[0, i] = this.MW[i];
			}

			if (view.ShowDialog(this) == DialogResult.OK)
			{
				// NoValue and the copy back into MW happen only on OK.
				NoValue();
				for (i = this.AgeStart; i < this.AgeExpire; i++)
				{
					this.MW[i] = view[0, i];
				}
				ShowArrayMW();
			}

        }
        
        private void PushFindWith_Click(object sender, System.EventArgs e)
        {
			int i;
				
			StringTable strtab = GetStringTable();
			FormFindOutlay find;
			XmlElement lang_element;
			
			find = new FormFindOutlay(GetFontFactor(GetFontSize()), this.AgeStart, this.AgeExpire);
			lang_element = GetLangElement();
			if (lang_element != null)
			{
				LangManager.PullControl (lang_element, find);
			}
			find.Text = strtab["FindMWCaption"];
			find.Init.Parent = this.Init;

			int i_start;
			int i_stop;
			i_start = this.AgeStart;
			i_stop 	= this.AgeExpire - 1;
            find.Reset(i_start, i_stop);

			ArrayList prepend = new ArrayList();
			prepend.Add(strtab["FindKey"] + "\t-1");
			find.Add(strtab["ViewMWAmount"], 1, 2, 0m, decimal.MaxValue, prepend);

			for (i = this.AgeStart; i < this.AgeExpire; i++)
			{
				find[0, i] = this.MW[i];
			}

			if (find.ShowDialog(this) == DialogResult.OK)
			{
				int basis = find.Basis;
				int target_age = find.TargetAge;
				decimal target_val = find.TargetAmount;
				// As with the flexible premium, cells left negative mark the ages to solve. DoFind
				// mode 2 targets withdrawals over the full age range.
				bool[] find_age = new bool[MW.Length];
				for (i = this.AgeStart; i < this.AgeExpire; i++)
				{
					if (find[0, i] < 0)
					{
						find_age[i] = true;
					}
				}
				DoFind (2, basis, 0, target_age, target_val, find_age);
			}
        }

        private void CheckHasFeeRate_CheckedChanged(object sender, System.EventArgs e)
        {
			NoValue();
			ResolveFeeRate();
        }
        
        private void TextFeeRate_TextChanged(object sender, System.EventArgs e)
        {
			NoValue();
        }
        
        private void TextFeeRate_Leave(object sender, System.EventArgs e)
        {
			decimal val_min = 0m;
			decimal val_max = GetFeeRateGuar();
			// The fee rate is clamped between 0 and GetFeeRateGuar. For example, with a guaranteed
			// rate of 1.5, an entry of 2 becomes 1.5, shown as a percent with 2 decimals.
			decimal val = System.Math.Max(val_min, System.Math.Min(val_max, TextForm.GetDecimal(TextFeeRate.Text)));
			TextFeeRate.Text = TextForm.SetPercent(val, 2);
        }
        
        private void RadioIncNone_CheckedChanged(object sender, System.EventArgs e)
        {
			NoValue();
        }
        
        private void RadioIncRider_CheckedChanged(object sender, System.EventArgs e)
        {
			// In these income and rider handlers the Resolve call runs before NoValue, the reverse
			// of the order used elsewhere.
			ResolveIncRider();
			NoValue();
        }
        
        private void RadioIncAnn_CheckedChanged(object sender, System.EventArgs e)
        {
			ResolveIncAnn();
			NoValue();
        }
        
        private void DropRiderItem_SelectedIndexChanged(object sender, System.EventArgs e)
        {
			ResolveRiderItem();
			NoValue();

        }
        
        private void CheckRiderNow_CheckedChanged(object sender, System.EventArgs e)
        {
			// With no rider selected (index -1), ResolveRiderNow is skipped and only NoValue runs.
			if (DropRiderItem.SelectedIndex != -1)
			{
				// The rider list index is assumed to line up with the position in ListRider.
				Packet rider = (Packet)this.ListRider[DropRiderItem.SelectedIndex];
				ResolveRiderNow(rider);
			}
			NoValue();

        }
        
        private void DropRiderAge_SelectedIndexChanged(object sender, System.EventArgs e)
        {
			// Rider age and rider year keep the same selected index. Only the age side calls
			// NoValue.
			DropRiderYear.SelectedIndex = DropRiderAge.SelectedIndex;
			NoValue();
        }
        
        private void DropRiderYear_SelectedIndexChanged(object sender, System.EventArgs e)
        {
			DropRiderAge.SelectedIndex = DropRiderYear.SelectedIndex;
        }
     
        private void RadioRiderOpt0_CheckedChanged(object sender, System.EventArgs e)
        {
			NoValue();
        }
     
        private void RadioRiderOpt1_CheckedChanged(object sender, System.EventArgs e)
        {
			ResolveRiderSpouse();
			NoValue();
        }
        
        private void RadioRiderOpt2_CheckedChanged(object sender, System.EventArgs e)
        {
			NoValue();
        }
     
        private void CheckSpouseDOB_CheckedChanged(object sender, System.EventArgs e)
        {
			NoValue();
			ResolveSpouseDOB();
        }
        
        private void DateSpouseDOB_ValueChanged(object sender, System.EventArgs e)
        {
			NoValue();
        }
        
        private void DateSpouseDOB_Leave(object sender, System.EventArgs e)
        {
			DateTime dob = DateSpouseDOB.Value;
			int age = PersonAge.CalcAgeLast(dob);
			string val = TextForm.SetInteger(age);
			if (TextSpouseAge.Text != val)
			{
				TextSpouseAge.Text = val;
			}
        }
        
        private void TextSpouseAge_TextChanged(object sender, System.EventArgs e)
        {
			NoValue();
        }
        
        private void TextSpouseAge_Leave(object sender, System.EventArgs e)
        {
			// *** In this case, do not update DOB dependent start and stop dates ***
			int age = TextForm.GetInt32(TextSpouseAge.Text);
			// Unlike the owner and joint insured, the spouse date is replaced by the computed one
			// whenever the two differ, even if the age text was left as it was.
			DateTime dob = PersonAge.CalcDateOfBirth(age);
			string val = TextForm.SetInteger(age);
			if (TextSpouseAge.Text != val)
			{
				TextSpouseAge.Text = val;
			}
			if (DateSpouseDOB.Value != dob)
			{
				DateSpouseDOB.Value = dob;
			}
        }
        
        private void TextLifeName_TextChanged(object sender, System.EventArgs e)
        {
			NoValue();
        }
        
        private void CheckLifeDOB_CheckedChanged(object sender, System.EventArgs e)
        {
			NoValue();
			ResolveLifeDOB();
        }
        
        private void DateLifeDOB_ValueChanged(object sender, System.EventArgs e)
        {
			NoValue();
        }
        
        private void DateLifeDOB_Leave(object sender, System.EventArgs e)
        {

			// Same local DOB-to-age sync as the other non-shared persons. The age box is written
			// only when its text differs.
			DateTime dob = DateLifeDOB.Value;
			int age = PersonAge.CalcAgeLast(dob);
			string val = TextForm.SetInteger(age);
			if (TextLifeAge.Text != val)
			{
				TextLifeAge.Text = val;
			}



        }

	}
}

/*
 * Keeps the form's panels, tab pages and input controls in step with the user's current choices
 * and the Profile settings. Each Resolve or Setup method reads checkboxes, radios or Profile keys
 * and then enables, disables, fills or clears the controls that depend on them. Many of them call
 * the next one in a chain. ResolveFireLight swaps pages and panels and then runs SetupType.
 * ResolveIncome leads to the rider and annuity methods. ResolveTotal writes every strategy row
 * through ResolvePercent. The methods share form state, mainly TheAge, Profile, DataPerson,
 * ListRider, ListAnn, ListIndexed and the MW array, so the order of the calls decides which values
 * they see.
 */
using System;
using System.Text;
using System.Collections;
using System.Windows.Forms;

namespace FormEIA
{
	public partial class FormEIA : Library.ProdForm
	{
		/// <summary>
		/// Builds the window title from up to three parts joined by " - ": an optional beta stamp,
		/// NameProduct, and then CompName and ProdName with "[SM]" stripped out. The last part is
		/// added only when both of those names are non-empty. Example: stamp "X", NameProduct "P",
		/// CompName "C" and ProdName "Q[SM]" give "X - P - C - Q". The length checks stop a leading
		/// separator when the earlier parts are empty.
		/// </summary>
		private void SetCaption ()
		{
			string s = String.Empty;

			if ( BetaRelease.TestValue( "StampInput" ) ) {
				s += BetaRelease.GetString( "StampInput" );
				}
			if ( s.Length > 0 ) {
				s += " - ";
				}
			s += NameProduct;
			if ( CompName.Length > 0 && ProdName.Length > 0 ) {
				if ( s.Length > 0 ) {
					s += " - ";
					}
				s += CompName + " - " + ProdName.Replace( "[SM]", String.Empty );
				}

			Text = s;
			}

		/// <summary>
		/// Resets only the panel that is currently enabled. Callers therefore decide what gets
		/// cleared by running this before they switch which panel is enabled.
		/// </summary>
		private void ClearType ()
		{
			if ( PanelType.Enabled ) {
				RadioType0.Checked = false;
				RadioType0.Enabled = false;

				RadioType1.Checked = false;
				RadioType1.Enabled = false;
				}
			if ( PanelTax.Enabled ) {
				DropTax.Items.Clear();
				}
			}

		private void SetupType ()
		{
			// Saves the current type and tax selections before ClearType wipes them, so that
			// SetTheType and SetTheTax can reapply them to the rebuilt controls at the end.
			string theTax = GetTheTax();
			int theType = GetTheType();

			ClearType();

			// Bit mask of the offered types: bit 1 enables RadioType0 (the NonQualified flag) and
			// bit 2 enables RadioType1 (the Qualified flag). Without a "Type().Root" entry, both
			// are offered. Example: NonQualified 1 and Qualified 0 give 1, so only RadioType0
			// becomes available.
			int availableType = 0;
			if ( Profile.Exists( "Type().Root" ) ) {
				if ( Profile.GetInt32( "Type().NonQualified" ) == 1 ) {
					availableType |= 1;
					}
				if ( Profile.GetInt32( "Type().Qualified" ) == 1 ) {
					availableType |= 2;
					}
				}
			else {
				availableType |= 3;
				}

			int minAge = 18;
			int maxAge = 100;
			// A starting age outside 18..100 drops bit 2. Example: both flags set and AgeStart 17
			// give 3 & ~2 = 1. If the mask reaches 0, no switch case matches and both radios stay
			// disabled from ClearType.
			if ( AgeStart < minAge || AgeStart > maxAge ) {
				availableType &= ~2; // Remove Qualified option
				}

			if ( PanelType.Enabled ) {
				switch ( availableType ) {
					case 1:
						RadioType0.Enabled = true;
						break;
					case 2:
						RadioType1.Enabled = true;
						break;
					case 3:
						RadioType0.Enabled = true;
						RadioType1.Enabled = true;
						break;
					}
				}
			if ( PanelTax.Enabled ) {
				// The tax choices come from the "AppCalc" calculation object, called with the
				// "GetTaxList" method. It fills the "TaxList" array in taxList. Each entry is
				// shown by its "Name" and carries its whole packet. If the array is missing, the
				// drop stays empty.
				Library.Packet calcParm = new Library.Packet();
				Library.Packet taxList = new Library.Packet();
				Library.ProdCalcLoad.Invoke( RPath, "AppCalc", Profile, DataPerson, calcParm, taxList, "GetTaxList" );

				DropTax.Items.Clear();
				if ( taxList.TestArray( "TaxList" ) ) {
					int n = taxList.SizeArray( "TaxList" );
					for ( int i = 0; i < n; i++ ) {
						Library.Packet p = taxList.GetPacket( "TaxList", i );
						DropTax.Items.Add( new Library.ProfileItem( p.GetString( "Name" ), p ) );
						}
					}
				}

			SetTheType( theType );
			SetTheTax( theTax );
			}

		private void SetupWithdrawal ()
		{
			int theType = GetTheType();

			// Withdrawals are allowed when CanWith for the selected type is 1, or when it is -1
			// and the user is home office. Any other value, or a checked stretch RMD box, falls
			// through to the clearing steps below.
			int canWith = Profile.GetInt32( "Outlay(" + IndexerType[theType] + ").CanWith" );
			bool hasStretchRMD = CheckStretchRMD.Checked;

			if ( canWith == 1 || ( canWith == -1 && IsHomeOffice ) ) {
				if ( !hasStretchRMD ) {
					PanelWithdrawal.Enabled = true;
					DropFillWithType( DropWithType );
					string modePrefix;
					// A withdrawal-specific mode list takes precedence. The general "Mode()" list
					// is the fallback.
					if ( Profile.Exists( "Mode(Withdrawal).Root" ) ) {
						modePrefix = "Mode(Withdrawal)";
						}
					else {
						modePrefix = "Mode()";
						}
					DropFillMode( DropWithMode, modePrefix );

					bool canFee = Profile.GetBoolean( "Outlay(" + IndexerType[theType] + ").CanFee" );
					if ( canFee ) {
						PanelFee.Visible = true;
						PanelFee.Enabled = true;
						ResolveFeeRate();
						}
					else {
						// Unchecking the fee box before ResolveFeeRate makes that method empty the
						// rate text and disable PanelFeeRate before the fee panel is hidden.
						CheckHasFeeRate.Checked = false;
						ResolveFeeRate();
						PanelFee.Enabled = false;
						PanelFee.Visible = false;
						}

					// Returning here skips the clearing steps, which run only when withdrawals are
					// not allowed.
					return;
					}
				}

			DropWithType.Items.Clear();
			TextWithAmount.Text = String.Empty;
			DropWithMode.Items.Clear();

			CheckHasFeeRate.Checked = false;
			ResolveFeeRate();
			PanelFee.Enabled = false;
			PanelFee.Visible = false;

			PanelWithdrawal.Enabled = false;
			}

		private void ResolveTheGroup ()
		{
			bool mute = false;

			// Compares TheGroup with each GroupCode in the global AgentGroup array, ignoring case.
			// The search stops at the first match, and only that entry's Mute flag counts. An
			// empty group or a missing array leaves the agency field enabled.
			if ( TheGroup.Length > 0 && Profile.Global.TestArray( "AgentGroup" ) ) {
				int n = Profile.Global.SizeArray( "AgentGroup" );
				for ( int i = 0; i < n; i++ ) {
					Library.Packet p = Profile.Global.GetPacket( "AgentGroup", i );
					if ( String.Compare( TheGroup, p.GetString( "GroupCode" ), true ) == 0 ) {
						if ( p.GetBoolean( "Mute" ) ) {
							mute = true;
							}
						break;
						}
					}
				}

			if ( mute ) {
				TextAgentAgency.Text = String.Empty;
				TextAgentAgency.Enabled = false;
				}
			else {
				TextAgentAgency.Enabled = true;
				}
			}

		private void ResolveFireLight ()
		{
			// Tab pages and person data are rearranged only while creating or editing. The panel
			// switch and SetupType further down run in every mode.
			if ( Mode == Library.ProdFormMode.New || Mode == Library.ProdFormMode.Edit ) {
				if ( HasFireLight ) {
					// Tab pages
					if ( !TabMain.TabPages.Contains( PageOwner ) ) {
						// Owner goes right after Agent, and then Insured goes right after Owner.
						// The second insert uses Owner's index, so the two inserts must stay in
						// this order to give Agent, Owner, Insured.
						TabMain.TabPages.Insert( TabMain.TabPages.IndexOf( PageAgent ) + 1, PageOwner );
						}
					if ( !TabMain.TabPages.Contains( PageInsured ) ) {
						TabMain.TabPages.Insert( TabMain.TabPages.IndexOf( PageOwner ) + 1, PageInsured );
						}
					if ( TabMain.TabPages.Contains( PageClient ) ) {
						TabMain.TabPages.Remove( PageClient );
						}

					// Initialize client data
					TextClientNameFirst.Text = String.Empty;
					TextClientNameMiddle.Text = String.Empty;
					TextClientNameLast.Text = String.Empty;
					TextClientAddress.Text = String.Empty;
					TextClientCity.Text = String.Empty;
					// The client's state defaults to the same index as the proposal state drop.
					DropClientState.SelectedIndex = DropPropState.SelectedIndex;
					TextClientZip.Text = String.Empty;
					CheckClientDOB.Checked = false;
					// Puts the client controls into age entry. This also passes the current age
					// text to TheAge, which may raise EventNewAge, before the age text is cleared
					// on the next lines.
					ResolveClientDOB();
					TextClientAge.Text = String.Empty;
					RadioClientSexMale.Checked = false;
					RadioClientSexFemale.Checked = false;

					// Fire Light button
					PushFireLight.Enabled = true;
					PushFireLight.Visible = true;
					}
				else {
					// Tab pages
					if ( TabMain.TabPages.Contains( PageOwner ) ) {
						TabMain.TabPages.Remove( PageOwner );
						}
					if ( TabMain.TabPages.Contains( PageInsured ) ) {
						TabMain.TabPages.Remove( PageInsured );
						}
					if ( !TabMain.TabPages.Contains( PageClient ) ) {
						// The Client page takes the slot right after Agent that the Owner page
						// held in the other branch.
						TabMain.TabPages.Insert( TabMain.TabPages.IndexOf( PageAgent ) + 1, PageClient );
						}

					// Set Owner available flag
					CheckHasOwner.Checked = false;
					// Because the box was just unchecked, this clears and disables the owner panel
					// only if it was enabled. An already disabled panel is left as it is.
					ResolveHasOwner();

					// Set Owner2 available flag
					CheckHasOwn2.Checked = false;
					ResolveHasOwn2();

					// Initialize insured data
					TextInsuredNameFirst.Text = String.Empty;
					TextInsuredNameMiddle.Text = String.Empty;
					TextInsuredNameLast.Text = String.Empty;
					TextInsuredAddress.Text = String.Empty;
					TextInsuredCity.Text = String.Empty;
					DropInsuredState.SelectedIndex = DropPropState.SelectedIndex;
					TextInsuredZip.Text = String.Empty;
					CheckInsuredDOB.Checked = false;
					ResolveInsuredDOB();
					TextInsuredAge.Text = String.Empty;
					RadioInsuredSexMale.Checked = false;
					RadioInsuredSexFemale.Checked = false;

					// Set Ins2 available flag
					CheckHasIns2.Checked = false;
					ResolveHasIns2();

					// Fire Light button
					PushFireLight.Enabled = false;
					PushFireLight.Visible = false;
					}

				// Force change for Sizer
				ResolveSizer();
				}

			// Clear Type
			ClearType();

			// Change Type menu to Tax menu
			if ( HasFireLight ) {
				PanelType.Enabled = false;
				PanelType.Visible = false;
				PanelTax.Enabled = true;
				PanelTax.Visible = true;
				}
			else {
				PanelType.Enabled = true;
				PanelType.Visible = true;
				PanelTax.Enabled = false;
				PanelTax.Visible = false;
				}

			// Setup Type menu
			SetupType();
			}

		private void ResolveHasOwner ()
		{
			// Acts only when the checkbox disagrees with PanelOwner.Enabled. Repeated calls in the
			// same state therefore keep what the user entered instead of resetting it.
			bool now = CheckHasOwner.Checked;

			bool change = false;
			if ( PanelOwner.Enabled != now ) {
				change = true;
				}

			if ( change ) {
				if ( now ) {
					PanelOwner.Enabled = true;

					// State list
					DropOwnerState.SelectedIndex = TheState.GetStateIndex( DropOwnerState, TheState.StateCode );

					// Age data
					CheckOwnerDOB.Checked = false;
					ResolveOwnerDOB();
					// Example: an AgeLast of 65 puts "65" in the owner age box and sets the owner
					// DOB from CalcDateOfBirth(65). The owner starts in age-entry mode because the
					// DOB box was just unchecked.
					int age = TheAge.AgeLast; // Client age is owner age
					DateOwnerDOB.Value = Library.PersonAge.CalcDateOfBirth( age );
					TextOwnerAge.Text = Library.TextForm.SetInteger( age );

					// Gender data
					int clientSex = 0; // Male by default
					// A female insured gives a female owner. In every other case, including no
					// insured sex chosen, the owner defaults to male.
					if ( RadioInsuredSexFemale.Checked ) {
						clientSex = 1;
						}
					if ( clientSex == 0 ) {
						RadioOwnerSexMale.Checked = true;
						}
					else {
						RadioOwnerSexFemale.Checked = true;
						}
					}
				else {
					TextOwnerNameFirst.Text = String.Empty;
					TextOwnerNameMiddle.Text = String.Empty;
					TextOwnerNameLast.Text = String.Empty;
					TextOwnerAddress.Text = String.Empty;
					TextOwnerCity.Text = String.Empty;
					DropOwnerState.SelectedIndex = -1;
					TextOwnerZip.Text = String.Empty;
					CheckOwnerDOB.Checked = false;
					// The DOB control is muted directly here, without going through
					// ResolveOwnerDOB.
					DateOwnerDOB.Mute = true;
					DateOwnerDOB.Value = DateTime.Today;
					TextOwnerAge.Text = String.Empty;
					RadioOwnerSexMale.Checked = false;
					RadioOwnerSexFemale.Checked = false;

					PanelOwner.Enabled = false;
					}
				}
			}

		private void ResolveOwnerDOB ()
		{
			// The checkbox picks exactly one way of entering the person's age: the date control or
			// the age text, never both. The unused date control is muted. The Own2, Ins2, Life and
			// Spouse versions follow the same pattern.
			bool dobEnabled, ageEnabled;

			if ( CheckOwnerDOB.Checked ) {
				dobEnabled = true;
				ageEnabled = false;
				}
			else {
				dobEnabled = false;
				ageEnabled = true;
				}

			DateOwnerDOB.Enabled = dobEnabled;
			TextOwnerAge.Enabled = ageEnabled;

			if ( dobEnabled ) {
				DateOwnerDOB.Mute = false;
				}

			else {
				DateOwnerDOB.Mute = true;
				}
			}

		private void ResolveHasOwn2 ()
		{
			// Uses the same change check as ResolveHasOwner. The second owner has no address,
			// city, state or zip fields, so its clearing branch is shorter.
			bool now = CheckHasOwn2.Checked;

			bool change = false;
			if ( PanelOwn2.Enabled != now ) {
				change = true;
				}

			if ( change ) {
				if ( now ) {
					PanelOwn2.Enabled = true;

					// Age data
					CheckOwn2DOB.Checked = false;
					ResolveOwn2DOB();
					int age = TheAge.AgeLast; // Client age is owner2 age
					DateOwn2DOB.Value = Library.PersonAge.CalcDateOfBirth( age );
					TextOwn2Age.Text = Library.TextForm.SetInteger( age );

					// Gender data
					int clientSex = 0; // Male by default
					if ( RadioInsuredSexMale.Checked ) {
						clientSex = 1;
						}
					if ( clientSex == 0 ) {
						RadioOwn2SexMale.Checked = true;
						}
					else {
						RadioOwn2SexFemale.Checked = true;
						}
					}
				else {
					TextOwn2NameFirst.Text = String.Empty;
					TextOwn2NameMiddle.Text = String.Empty;
					TextOwn2NameLast.Text = String.Empty;
					CheckOwn2DOB.Checked = false;
					DateOwn2DOB.Mute = true;
					DateOwn2DOB.Value = DateTime.Today;
					TextOwn2Age.Text = String.Empty;
					RadioOwn2SexMale.Checked = false;
					RadioOwn2SexFemale.Checked = false;

					PanelOwn2.Enabled = false;
					}
				}
			}

		private void ResolveOwn2DOB ()
		{
			bool dobEnabled, ageEnabled;

			if ( CheckOwn2DOB.Checked ) {
				dobEnabled = true;
				ageEnabled = false;
				}
			else {
				dobEnabled = false;
				ageEnabled = true;
				}

			DateOwn2DOB.Enabled = dobEnabled;
			TextOwn2Age.Enabled = ageEnabled;

			if ( dobEnabled ) {
				DateOwn2DOB.Mute = false;
				}

			else {
				DateOwn2DOB.Mute = true;
				}
			}

		private void ResolveInsuredDOB ()
		{
			bool dobEnabled, ageEnabled;

			if ( CheckInsuredDOB.Checked ) {
				dobEnabled = true;
				ageEnabled = false;
				}
			else {
				dobEnabled = false;
				ageEnabled = true;
				}

			DateInsuredDOB.Enabled = dobEnabled;
			TextInsuredAge.Enabled = ageEnabled;

			// Unlike the owner versions, this one also feeds TheAge. In age mode it parses the age
			// text. In DOB mode it passes the date and, when the age changed, writes the derived
			// age back into the text box. EventNewAge fires only when TheAge reports a change, so
			// simply toggling the box with the same age raises nothing.
			if ( !dobEnabled ) {
				DateInsuredDOB.Mute = true;

				bool changed = TheAge.Changed( Library.TextForm.GetInt32( TextInsuredAge.Text ) );
				if ( changed ) {
					EventNewAge();
					}
				}
			else {
				DateInsuredDOB.Mute = false;

				bool changed = TheAge.Changed( DateInsuredDOB.Value );
				if ( changed ) {
					TextInsuredAge.Text = Library.TextForm.SetInteger( TheAge.AgeLast );
					EventNewAge();
					}
				}
			}

		private void ResolveHasIns2 ()
		{
			bool now = CheckHasIns2.Checked;

			bool change = false;
			if ( PanelIns2.Enabled != now ) {
				change = true;
				}

			if ( change ) {
				if ( now ) {
					PanelIns2.Enabled = true;

					// Age data
					CheckIns2DOB.Checked = false;
					ResolveIns2DOB();
					int age = TheAge.AgeLast; // Client age is insured2 age
					DateIns2DOB.Value = Library.PersonAge.CalcDateOfBirth( age );
					TextIns2Age.Text = Library.TextForm.SetInteger( age );

					// Gender data
					int clientSex = 0;
					if ( RadioClientSexMale.Checked ) {
						clientSex = 1;
						}
					if ( clientSex == 0 ) {
						RadioIns2SexMale.Checked = true;
						}
					else {
						RadioIns2SexFemale.Checked = true;
						}
					}
				else {
					TextIns2NameFirst.Text = String.Empty;
					TextIns2NameMiddle.Text = String.Empty;
					TextIns2NameLast.Text = String.Empty;
					CheckIns2DOB.Checked = false;
					// Unlike the owner clearing branches, this one goes through ResolveIns2DOB, so
					// the enabled states of the date and age controls are reset as well as the
					// mute.
					ResolveIns2DOB();
					DateIns2DOB.Value = DateTime.Today;
					TextIns2Age.Text = String.Empty;
					RadioIns2SexMale.Checked = false;
					RadioIns2SexFemale.Checked = false;

					PanelIns2.Enabled = false;
					}
				}
			}

		private void ResolveIns2DOB ()
		{
			bool dobEnabled, ageEnabled;

			if ( CheckIns2DOB.Checked ) {
				dobEnabled = true;
				ageEnabled = false;
				}
			else {
				dobEnabled = false;
				ageEnabled = true;
				}

			DateIns2DOB.Enabled = dobEnabled;
			TextIns2Age.Enabled = ageEnabled;

			if ( dobEnabled ) {
				DateIns2DOB.Mute = false;
				}
			else {
				DateIns2DOB.Mute = true;
				}
			}

		private void ResolveClientDOB ()
		{
			bool dobEnabled, ageEnabled;

			if ( CheckClientDOB.Checked ) {
				dobEnabled = true;
				ageEnabled = false;
				}
			else {
				dobEnabled = false;
				ageEnabled = true;
				}

			DateClientDOB.Enabled = dobEnabled;
			TextClientAge.Enabled = ageEnabled;

			// The same age-tracking logic as ResolveInsuredDOB, applied to the client controls.
			// The client's age also drives the TheAge value that the other person sections copy
			// when they are enabled.
			if ( !dobEnabled ) {
				DateClientDOB.Mute = true;

				bool changed = TheAge.Changed( Library.TextForm.GetInt32( TextClientAge.Text ) );
				if ( changed ) {
					EventNewAge();
					}
				}
			else {
				DateClientDOB.Mute = false;

				bool changed = TheAge.Changed( DateClientDOB.Value );
				if ( changed ) {
					TextClientAge.Text = Library.TextForm.SetInteger( TheAge.AgeLast );
					EventNewAge();
					}
				}
			}

		private void ResolveCanStretchRMD ()
		{
			int theType = GetTheType();

			Library.StringTable table;
			table = GetStringTable();
			// The label text is keyed by the type index. Example: type 1 reads the "StretchRMD1"
			// entry from the string table.
			CheckStretchRMD.Text = table["StretchRMD" + theType.ToString()];

			bool canStretch = false;
			// Stretch RMD is offered only when the inherited panel is enabled and the selected
			// type does not require a rider. Otherwise the box is unchecked before it is disabled,
			// so no hidden choice stays checked.
			if ( PanelInherited.Enabled ) {
				bool riderRequired = Profile.GetBoolean( "Outlay(" + IndexerType[theType] + ").RiderRequired" );
				if ( !riderRequired ) {
					canStretch = true;
					}
				}

			if ( canStretch ) {
				CheckStretchRMD.Enabled = true;
				}
			else {
				CheckStretchRMD.Checked = false;

				CheckStretchRMD.Enabled = false;
				}
			}

		private void ResolveHasStretchRMD ()
		{
			if ( CheckStretchRMD.Checked ) {
				PanelStretchRMD.Enabled = true;

				// A muted date is reset to today, flagged as empty with NullValue, and unmuted.
				// Dates that are already active keep their values, so repeated calls do not wipe
				// entered dates.
				if ( DateDeceasedDOB.Mute ) {
					DateDeceasedDOB.Value = DateTime.Today;
					DateDeceasedDOB.NullValue = true;
					DateDeceasedDOB.Mute = false;
					}
				if ( DateDeceasedDOD.Mute ) {
					DateDeceasedDOD.Value = DateTime.Today;
					DateDeceasedDOD.NullValue = true;
					DateDeceasedDOD.Mute = false;
					}
				}
			else {
				TextDeceasedName.Text = String.Empty;

				// Muting hides the dates without clearing them. Only the name is emptied.
				DateDeceasedDOB.Mute = true;
				DateDeceasedDOD.Mute = true;

				PanelStretchRMD.Enabled = false;
				}
			}

		private String GetStrategyNote ()
		{
			String note = String.Empty;

			// Returns an empty string when no filtered strategies exist.
			int n = ListFiltered.Count;
			if ( n > 0 ) {
				// Collect the distinct descriptions of the filtered strategies
				ArrayList part = new ArrayList();
				for ( int i = 0; i < n; i++ ) {
					Library.Packet strat = (Library.Packet)ListFiltered[i];
					String desc = strat.GetString( "FundDescription" );
					if ( !part.Contains( desc ) ) {
						part.Add( desc );
						}
					}

				// Construct text
				int m = part.Count;
				note += "The";
				// The first description gets a space, the last one " and ", and any in between ",
				// ". Example: A, B, C gives "The A, B and C strategies may not be illustrated in
				// the selected state." A single A gives "The A strategy ...".
				for ( int i = 0; i < m; i++ ) {
					String desc = (string)part[i];
					if ( i == 0 ) {
						note += " " + desc;
						}
					else {
						if ( i == m - 1 ) {
							note += " and " + desc;
							}
						else {
							note += ", " + desc;
							}
						}
					}
				note += " " + ( m == 1 ? "strategy" : "strategies" ) + " may not be illustrated in the selected state.";
				}

			return note;
			}

		private Library.Packet GetStrategy ( int k )
		{
			Library.Packet p;

			// Maps a grid row index to its strategy packet. With the declared-rate row present
			// (NoDR false), row 0 is DataDeclared and row k is ListIndexed[k - 1]. Otherwise rows
			// map straight to ListIndexed. Example: NoDR false and k 2 give ListIndexed[1].
			if ( !NoDR ) {
				if ( k > 0 ) {
					p = (Library.Packet)ListIndexed[k - 1];
					}
				else {
					p = DataDeclared;
					}
				}
			else {
				p = (Library.Packet)ListIndexed[k];
				}

			return p;
			}

		private decimal ResolvePercent ( int k )
		{
			Library.Packet strategy = GetStrategy( k );
			decimal percent = strategy.GetDecimal( "Percent" );

			// The cell style is set again on every call because ResolveTotal leaves the grid set
			// to bold and centered after it writes the total.
			GridStrategy.FontName = GridStrategy.Font.Name;
			GridStrategy.FontSize = (int)GridStrategy.Font.Size;
			GridStrategy.FontBold = false;
			GridStrategy.CellAlignX = Library.CellAlign.Right;
			if ( k == mouse_over ) {
				GridStrategy.ColorOfBack = System.Drawing.Color.FromKnownColor( System.Drawing.KnownColor.Window );
				}
			else {
				GridStrategy.ColorOfBack = GridStrategy.BackColor;
				}

			int x = GridStrategy.GridWidth;
			// Strategy rows start one row below the heading, and the percent goes in the last
			// column with no decimals. Example: HeadingSize 1 and k 0 write row 2.
			int y = GridStrategy.HeadingSize + 1 + k;
			GridStrategy[x, y] = Library.TextForm.SetPercent( percent, 0 );

			return percent;
			}

		private decimal ResolveTotal ()
		{
			decimal sum = 0;

			// k uses the same row numbering as GetStrategy. The declared row is included only when
			// NoDR is false, and each indexed strategy follows it. Example: declared 20 plus
			// indexed 30 and 50 gives a sum of 100.
			int k = 0;
			if ( !NoDR ) {
				sum += ResolvePercent( k );
				k++;
				}
			int m = ListIndexed.Count;
			for ( int j = 0; j < m; j++ ) {
				sum += ResolvePercent( k );
				k++;
				}

			GridStrategy.FontName = GridStrategy.Font.Name;
			GridStrategy.FontSize = (int)GridStrategy.Font.Size;
			GridStrategy.FontBold = true;
			GridStrategy.CellAlignX = Library.CellAlign.Center;
			GridStrategy.ColorOfBack = GridStrategy.BackColor;

			int x = GridStrategy.GridWidth;
			// The total goes in the heading row, directly above the first strategy row.
			int y = GridStrategy.HeadingSize;
			GridStrategy[x, y] = Library.TextForm.SetPercent( sum, 0 );

			// Runs after every row and the total have been redrawn.
			IncomeSetup();

			return sum;
			}

		private void ResolveWithType ()
		{
			bool canView = false;
			bool canFind = false;

			object withType = DropPull( DropWithType );
			// Amount and Rate zero every MW entry, while Interest, Free and RMD set them
			// to -1. A null or unknown type leaves MW unchanged and disables both buttons.
			if ( withType != null ) {
				switch ( withType.ToString() ) {
					case "Amount":
						for ( int i = 0; i < MW.Length; i++ ) {
							MW[i] = 0;
							}
						canView = true;
						canFind = true;
						break;
					case "Rate":
						for ( int i = 0; i < MW.Length; i++ ) {
							MW[i] = 0;
							}
						canView = true;
						break;
					case "Interest":
					case "Free":
					case "RMD":
						for ( int i = 0; i < MW.Length; i++ ) {
							MW[i] = -1;
							}
						canView = true;
						break;
					}
				}

			// Redisplays MW after the reset above, then updates the value display and the Find and
			// View buttons. Find is enabled only for Amount.
			ShowArrayMW();

			NoValue();

			PushFindWith.Enabled = canFind;

			PushViewWith.Enabled = canView;
			}

		private void ResolveFeeRate ()
		{
			bool fee = CheckHasFeeRate.Checked;

			if ( fee ) {
				PanelFeeRate.Enabled = true;

				decimal min = 0;
				decimal max = GetFeeRateGuar();
				// Clamps the entered rate between 0 and the guaranteed maximum, then shows it with
				// two decimals. Example: a maximum of 1.5 and an entry of 2 give 1.5, and a
				// negative entry gives 0.
				decimal val = Math.Max( min, Math.Min( max, Library.TextForm.GetDecimal( TextFeeRate.Text ) ) );
				TextFeeRate.Text = Library.TextForm.SetPercent( val, 2 );
				}
			else {
				TextFeeRate.Text = String.Empty;

				PanelFeeRate.Enabled = false;
				}
			}

		private void ResolveIncome ()
		{
			bool noRider = CheckStretchRMD.Checked;
			bool riderRequired = Profile.GetBoolean( "Outlay(" + IndexerType[GetTheType()] + ").RiderRequired" );

			// The rider radio is unavailable when there are no riders or when stretch RMD is
			// checked. Its label shows a suspension note only when RiderNoteTempSuspend is set.
			if ( ListRider.Count == 0 || noRider ) {
				RadioIncNone.Enabled = true;

				RadioIncRider.Checked = false;
				RadioIncRider.Enabled = false;

				if ( RiderNoteTempSuspend ) {
					RadioIncRider.Text = "Rider (Temporarily Suspended)";
					}
				else {
					RadioIncRider.Text = "Rider";
					}
				}
			else {
				// When the type requires a rider, None is unchecked and disabled, which leaves the
				// rider as the only income choice.
				if ( riderRequired ) {
					// Rider is required
					RadioIncNone.Checked = false;
					RadioIncNone.Enabled = false;
					}
				else {
					RadioIncNone.Enabled = true;
					}

				RadioIncRider.Enabled = true;
				RadioIncRider.Text = "Rider";
				}

			// Annuitization is unavailable when there are no annuity items or when the type
			// requires a rider.
			if ( ListAnn.Count == 0 || riderRequired ) {
				RadioIncAnn.Checked = false;
				RadioIncAnn.Enabled = false;
				}
			else {
				RadioIncAnn.Enabled = true;
				}

			// Reapplies the current income mode after the radios' enabled states have changed,
			// then updates both dependent panels.
			SetIncomeMode( GetIncomeMode() );

			ResolveIncRider();
			ResolveIncAnn();
			}

		private void ResolveIncRider ()
		{
			bool rider = RadioIncRider.Checked;

			if ( rider ) {
				PanelRider.Enabled = true;

				RiderItemFill();
				}
			else {
				DropRiderItem.Items.Clear();

				PanelRider.Enabled = false;
				}

			// Always runs, so the rider's dependent controls follow the drop. An emptied drop has
			// index -1 and sends ResolveRiderItem into its reset branch.
			ResolveRiderItem();
			}

		private void ResolveIncAnn ()
		{
			bool ann = RadioIncAnn.Checked;

			if ( ann ) {
				PanelAnn.Enabled = true;
				}
			else {
				PanelAnn.Enabled = false;
				}

			ResolveAnnItem();
			}

		private void ResolveRiderItem ()
		{
			if ( DropRiderItem.SelectedIndex != -1 ) {
				// The drop index is used directly as an index into ListRider, so the drop items
				// must stay in ListRider order.
				Library.Packet item = (Library.Packet)ListRider[DropRiderItem.SelectedIndex];

				ResolveRiderAge( item );
				// Runs before ResolveRiderSpouse because it can uncheck RadioRiderOpt1, which
				// decides whether the spouse group is enabled.
				ResolveRiderOption( item );
				ResolveRiderSpouse();
				ResolveRiderLife( item );

				if ( item.GetString( "FileSupplement" ).Length > 0 ) {
					// Turns printing on only when the box was disabled. A user's later uncheck
					// therefore survives when this method runs again.
					if ( !CheckPrintIncome.Enabled ) {
						CheckPrintIncome.Visible = true;
						CheckPrintIncome.Enabled = true;
						CheckPrintIncome.Checked = true;
						}
					}
				else {
					CheckPrintIncome.Checked = false;
					CheckPrintIncome.Enabled = false;
					CheckPrintIncome.Visible = false;
					}
				}
			else {
				// Rider age
				CheckRiderNow.Checked = false;
				CheckRiderNow.Enabled = false;
				CheckRiderNow.Visible = false;
				DropRiderAge.Items.Clear();
				DropRiderYear.Items.Clear();

				// Rider option
				RiderClear( RiderControl() );

				// Spouse DOB
				CheckSpouseDOB.Checked = false;
				ResolveSpouseDOB();
				DateSpouseDOB.Value = DateTime.Today;
				TextSpouseAge.Text = String.Empty;

				// Life
				TextLifeName.Text = String.Empty;
				CheckLifeDOB.Checked = false;
				ResolveLifeDOB();
				DateLifeDOB.Value = DateTime.Today;
				TextLifeAge.Text = String.Empty;

				// Print income illustration rider
				CheckPrintIncome.Checked = false;
				CheckPrintIncome.Enabled = false;
				CheckPrintIncome.Visible = false;
				}
			}

		private void ResolveRiderAge ( Library.Packet p )
		{
			if ( p.GetBoolean( "CanYearZero" ) ) {
				CheckRiderNow.Visible = true;
				CheckRiderNow.Enabled = true;
				}
			else {
				CheckRiderNow.Checked = false;
				CheckRiderNow.Enabled = false;
				CheckRiderNow.Visible = false;
				}

			ResolveRiderNow( p );
			}

		private void ResolveRiderNow ( Library.Packet p )
		{
			bool immediate = CheckRiderNow.Checked;

			if ( immediate ) {
				DropRiderAge.Items.Clear();
				DropRiderYear.Items.Clear();

				LabelRiderAge.Enabled = false;
				LabelRiderYear.Enabled = false;

				DropRiderAge.Enabled = false;
				DropRiderYear.Enabled = false;
				}
			else {
				// Age and year choices are filled only when not starting immediately and the item
				// has at least one Option. Otherwise both lists are emptied and disabled.
				if ( ((string[])p["Option"]).Length > 0 ) {
					LabelRiderAge.Enabled = true;
					LabelRiderYear.Enabled = true;

					DropRiderAge.Enabled = true;
					DropRiderYear.Enabled = true;

					RiderAgeFill( p );
					}
				else {
					DropRiderAge.Items.Clear();
					DropRiderYear.Items.Clear();

					LabelRiderAge.Enabled = false;
					LabelRiderYear.Enabled = false;

					DropRiderAge.Enabled = false;
					DropRiderYear.Enabled = false;
					}
				}
			}

		private void ResolveRiderOption ( Library.Packet p )
		{
			string[] options = (string[])p["Option"];

			ArrayList radios = RiderControl();
			// Saves the selected tag so it can be restored after the loop, which may uncheck
			// radios.
			string selected = RadioNameTagGet( radios );

			int j = radios.Count;
			for ( int i = 0; i < j; i++ ) {
				RadioButton radio = (RadioButton)radios[i];

				bool allowed = false;
				for ( int k = 0; k < options.Length; k++ ) {
					// A radio stays enabled only if its Tag matches one of the item's Option
					// strings, ignoring case. Example: an Option list holding just one radio's tag
					// leaves every other radio unchecked and disabled.
					if ( String.Compare( (string)radio.Tag, options[k], true ) == 0 ) {
						allowed = true;
						break;
						}
					}

				if ( allowed ) {
					radio.Enabled = true;
					}
				else {
					radio.Checked = false;
					radio.Enabled = false;
					}
				}

			RadioNameTagSet( radios, selected );
			}

		private void ResolveRiderLife ( Library.Packet p )
		{
			if ( p.GetBoolean( "HasInsured" ) ) {
				GroupRiderLife.Enabled = true;

				// An empty life age means this section has not been filled yet. It receives the
				// client's name (joined by NameFull), DOB flag, date and age. A non-empty age
				// keeps what the user entered.
				if ( TextLifeAge.Text.Length == 0 ) {
					// Empty, can receive defaults
					string first = TextClientNameFirst.Text.Trim();
					string middle = TextClientNameMiddle.Text.Trim();
					string last = TextClientNameLast.Text.Trim();
					string full = Library.PersonName.NameFull( first, middle, last );
					TextLifeName.Text = full;
					CheckLifeDOB.Checked = CheckClientDOB.Checked;
					DateLifeDOB.Value = DateClientDOB.Value;
					TextLifeAge.Text = TextClientAge.Text;
					}
				}
			else {
				TextLifeName.Text = String.Empty;
				CheckLifeDOB.Checked = false;
				DateLifeDOB.Value = DateTime.Today;
				TextLifeAge.Text = String.Empty;

				GroupRiderLife.Enabled = false;
				}

			// Runs last so the enabled states match the DOB flag that may have just been copied.
			ResolveLifeDOB();
			}

		private void ResolveLifeDOB ()
		{
			bool dobEnabled, ageEnabled;

			if ( CheckLifeDOB.Checked ) {
				dobEnabled = true;
				ageEnabled = false;
				}
			else {
				dobEnabled = false;
				ageEnabled = true;
				}

			DateLifeDOB.Enabled = dobEnabled;
			TextLifeAge.Enabled = ageEnabled;

			if ( dobEnabled ) {
				DateLifeDOB.Mute = false;
				}
			else {
				DateLifeDOB.Mute = true;
				}
			}

		private void ResolveRiderSpouse ()
		{
			// Spouse DOB availability
			bool hasSpouse = false;
			if ( RadioRiderOpt1.Checked ) {
				hasSpouse = true;
				}

			bool change = false;
			// Defaults are loaded only when the group changes from disabled to enabled, so values
			// the user edited persist while option 1 stays selected.
			if ( GroupRiderSpouse.Enabled != hasSpouse ) {
				change = true;
				}

			GroupRiderSpouse.Enabled = hasSpouse;

			// Spouse DOB default
			if ( !hasSpouse ) {
				CheckSpouseDOB.Checked = false;
				DateSpouseDOB.Value = DateTime.Today;
				TextSpouseAge.Text = String.Empty;
				}
			else if ( change ) {
				// Default:
				// If DOB exists in Personal Data, load DOB from Personal Data
				// Else load age from Personal Data if it exists, otherwise from primary age
				if ( DataPerson.TestValue( "SpouseDOB" ) ) {
					DateTime dob = DataPerson.GetDateTime( "SpouseDOB" );
					DateSpouseDOB.Value = dob;
					TextSpouseAge.Text = Library.TextForm.SetInteger( Library.PersonAge.CalcAgeLast( dob ) );

					CheckSpouseDOB.Checked = true;
					}
				else {
					// Without a spouse DOB, the age comes from DataPerson's SpouseAge if present,
					// otherwise from the primary AgeLast. Example: SpouseAge 62 gives "62", a DOB
					// from CalcDateOfBirth(62), and age-entry mode.
					int age = TheAge.AgeLast;
					if ( DataPerson.TestValue( "SpouseAge" ) ) {
						age = DataPerson.GetInt32( "SpouseAge" );
						}
					DateSpouseDOB.Value = Library.PersonAge.CalcDateOfBirth( age );
					TextSpouseAge.Text = Library.TextForm.SetInteger( age );

					CheckSpouseDOB.Checked = false;
					}
				}

			// Spouse date controls
			ResolveSpouseDOB();
			}

		private void ResolveSpouseDOB ()
		{
			bool dobEnabled, ageEnabled;

			if ( CheckSpouseDOB.Checked ) {
				dobEnabled = true;
				ageEnabled = false;
				}
			else {
				dobEnabled = false;
				ageEnabled = true;
				}

			DateSpouseDOB.Enabled = dobEnabled;
			TextSpouseAge.Enabled = ageEnabled;

			if ( dobEnabled ) {
				DateSpouseDOB.Mute = false;
				}
			else {
				DateSpouseDOB.Mute = true;
				}
			}

		private void ResolveAnnItem ()
		{
			// Ages are filled before the options are checked because ResolveAnnOption reads the
			// selected age. Period and joint settings are resolved afterwards in both cases so
			// they follow the current checkboxes.
			if ( PanelAnn.Enabled ) {
				AnnAgeFill();

				ResolveAnnOption();
				}
			else {
				DropAnnAge.Items.Clear();
				DropAnnYear.Items.Clear();

				AnnClear( AnnControl() );
				}

			ResolveAnnPeriod();

			ResolveAnnJoint();
			}

		private void ResolveAnnOption ()
		{
			// Object name
			string objectName = Profile.GetString( "Annuitize().ObjCalc" );

			// State object code
			if ( Profile.Exists( "Annuitize().StateText(ObjCalc).Root" ) ) {
				if ( Profile.GetData( "Annuitize().StateText(ObjCalc)." + TheState.StateCode ) != null ) {
					objectName = Profile.GetString( "Annuitize().StateText(ObjCalc)." + TheState.StateCode );
					}
				}

			int sex = 0; // Male by default
			if ( RadioClientSexFemale.Checked ) {
				sex = 1;
				}

			int age = 0;
			// With no age selected, 0 is sent to the calculation.
			if ( DropAnnAge.SelectedItem != null ) {
				age = (int)DropAnnAge.SelectedItem;
				}

			Library.StateItem state = (Library.StateItem)DropPropState.SelectedItem;
			int theType = GetTheType();
			int payMode = 3;

			Library.Packet parm = new Library.Packet();
			parm["ClientSex"] = sex;
			Library.Packet calc = new Library.Packet();
			calc["ClientAnnAge"] = age;
			calc["PropStateCode"] = state.StateCode;
			calc["PropStateName"] = state.StateName;
			calc["Type"] = theType;
			calc["ModePay"] = payMode;

			Library.Packet list = new Library.Packet();

			// Only the first annuity item's Option list decides which checkboxes can be enabled.
			Library.Packet ann = (Library.Packet)ListAnn[0];
			string[] options = (string[])ann["Option"];

			ArrayList checks = AnnControl();
			int j = checks.Count;
			for ( int i = 0; i < j; i++ ) {
				CheckBox check = (CheckBox)checks[i];
				bool allowed = false;
				for ( int k = 0; k < options.Length; k++ ) {
					if ( String.Compare( (string)check.Tag, options[k], true ) == 0 ) {
						allowed = true;
						break;
						}
					}

				// A tag found in the list must still pass the calculation object's "Valid" check.
				// The result is read from index 0 of AnnValid for the option just placed in
				// AnnOption.
				if ( allowed ) {
					calc["AnnOption", 0] = (string)check.Tag;
					Library.BaseCalcLoad.Invoke( RPath, objectName, parm, calc, list, "Valid" );
					allowed = list.GetBoolean( "AnnValid", 0 );
					}

				if ( allowed ) {
					check.Enabled = true;
					}
				else {
					check.Checked = false;
					check.Enabled = false;
					}
				}
			}

		private void ResolveAnnPeriod ()
		{
			// The period drop is used only with the first annuity option. It is filled when that
			// option is checked and emptied otherwise.
			bool hasPeriod = false;

			if ( CheckAnnOpt0.Checked ) {
				hasPeriod = true;
				}

			GroupAnnPeriod.Enabled = hasPeriod;

			if ( hasPeriod ) {
				AnnPeriodFill();
				}
			else {
				DropAnnPeriod.Items.Clear();
				}
			}
		}
	}

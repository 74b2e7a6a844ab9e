/*
 * Builds the annuity illustration form's starting state before anything is shown. Designer
 * controls are created first and then adjusted, and fixed print choices are applied. Version and
 * resource paths come from the assembly, and each data packet starts empty with a role tag. An
 * Initialize.Init entry is read from the resource file; any key it holds overrides the built-in
 * default, and the final values are copied into Info. Home office and debug modes are resolved
 * next, and the language table is filled with default English text for messages, validation, grids
 * and output.
 */
using System;
using System.IO;
using System.Reflection;
using System.Collections;
using System.Xml;
using System.Drawing.Imaging;
using System.Windows.Forms;
using Library;

namespace FormEIA
{
	public partial class FormEIA : ProdForm
	{
		/// <summary>
		/// Declared-rate data held separately from the role packets created in the constructor.
		/// </summary>
		private Packet DataDeclared = new Packet();
		private ArrayList ListIndexed = new ArrayList();
		private ArrayList ListFiltered = new ArrayList();
		private ArrayList ListRider = new ArrayList();
		private ArrayList ListAnn = new ArrayList();
		/// <summary>
		/// Fixed 100-slot buffers for modal premium and withdrawal amounts; any index of 100 or
		/// more throws.
		/// </summary>
		private decimal[] MP = new decimal[ 100 ];
		private decimal[] MW = new decimal[ 100 ];
		/// <summary>
		/// Starts at -1, outside every zero-based index.
		/// </summary>
		private int mouse_over = -1;
		/// <summary>
		/// Lines up by position with IndexerMode, so ModeFreq[3] (12) goes with "Monthly" and
		/// ModeFreq[0] (1) with "Annually"; keep the two arrays the same length and order.
		/// </summary>
		private int[] ModeFreq = new int[] { 1, 2, 4, 12 };
		private string[] IndexerType = new string[] { "NonQualified", "Qualified" };
		private string[] IndexerBasis = new string[] { "Guaranteed", "Illustrated" };
		private string[] IndexerMode = new string[] { "Annually", "Semiannually", "Quarterly", "Monthly" };

		/// <summary>
		/// Assignment order matters. Config values must be read before Info is filled, and each
		/// mode flag is cleared before its resolver runs.
		/// </summary>
		public FormEIA()
		{
			// Must run first, because every control touched below, including TabMain and the print
			// checkboxes, is created here.
			InitializeComponent();
			// In Designer "Show Me More" was enabled
			// so that PageGraph is visible.
			// Remove it from the tab control for normal use
			TabMain.TabPages.Remove( PageGraph );

			// Cover and ledger always print and cannot be unchecked. Graph printing is off and
			// hidden, matching the removal of PageGraph above.
			CheckPrintCover.Checked = true;
			CheckPrintCover.Enabled = false;
			CheckPrintLedger.Checked = true;
			CheckPrintLedger.Enabled = false;
			CheckPrintGraph.Checked = false;
			CheckPrintGraph.Enabled = false;
			CheckPrintGraph.Visible = false;

			// Base setup without debug mode
			AssemblyInfo ThisAssembly = new AssemblyInfo();
			// Comment and RPath keep their assembly values even though VNum is replaced just
			// below.
			VNum = ThisAssembly.Version.ToString();
			Comment = ThisAssembly.Description;
			RPath = ThisAssembly.RPath;
			// RName is a full path. Info later keeps only its file name, and the config read uses
			// it as a prefix for an entry inside that file.
			RName = RPath + "FormEIA.NETRes";
			// Override Mono 0 Assembly Version
			VNum = "9";

			// Created after InitializeComponent so it is given a form whose controls already
			// exist.
			TheSizer = new Sizer( this );

			Init = new InitFile();
			Profile = new ProdProfile();

			// Products
			DataProduct = new Packet();
			// Each packet gets a distinct Tag naming its role, so packets that look alike can be
			// told apart.
			DataProduct.Tag = "Product";
			// Describe
			DataDescribe = new Packet();
			DataDescribe.Tag = "Describe";
			// Person
			DataPerson = new Packet();
			DataPerson.Tag = "Person";
			// Input
			DataIn = new Packet();
			DataIn.Tag = "In";
			// Output
			DataOut = new Packet();
			DataOut.Tag = "Out";
			// Print
			DataOptPrint = new Packet();
			DataOptPrint.Tag = "OptPrint";
			// Graph
			DataOptGraph = new Packet();
			DataOptGraph.Tag = "OptGraph";
			// Preview
			DataPreview = new Packet();
			DataPreview.Tag = "Preview";

			GraphList = new ArrayList();
			TheGraph = new Graph();
			TheCanvas = new Canvas();

			// Check for any printers - disable buttons if none
			if ( TheCanvas.Printers == null ) {
				// PDF export is disabled along with printing whenever Canvas reports no printer
				// list.
				PushPrint.Enabled = false;
				PushExportPDF.Enabled = false;
			}

			TheAgency = string.Empty;
			TheGroup = string.Empty;
			HasFireLight = false;
			TheAge = new MyAge();
			TheState = new MyState();
			TheStore = new MyStore();
			StoreName = string.Empty;

			ResLoad loader = new ResLoad();
			// Config file
			InitFile Config = new InitFile();
			// A failed load is swallowed so the form still opens. Keys Config does not report as
			// present keep the defaults set below.
			try {
				Config.FileText( loader.LoadString( RName + "|Initialize.Init" ) );
			} catch {
			}

			p_mode = ProxyMode.None;
			// ModeModule 0 gives ProxyMode.None and any other number gives ProxyMode.Program; when
			// the key is absent, None stands.
			if ( Config.Exists( "ModeModule" ) ) {
				if ( Config.GetInt32( "ModeModule" ) == 0 ) {
					p_mode = ProxyMode.None;
				} else {
					p_mode = ProxyMode.Program;
				}
			}

			// Both start null and stay unset until later code fills them.
			p_setup = null;
			s_list = null;

			// Each setting follows one pattern: assign the default, then replace it only if Config
			// has the key, so a partial config overrides just what it lists.
			NameCompany = "Contoso Annuity Group";
			NameProduct = "Fixed Indexed Annuity";
			if ( Config.Exists( "NameCompany" ) ) {
				NameCompany = Config.GetString( "NameCompany" );
			}
			if ( Config.Exists( "NameProduct" ) ) {
				NameProduct = Config.GetString( "NameProduct" );
			}

			ListIndex = string.Empty;
			if ( Config.Exists( "ListIndex" ) ) {
				ListIndex = Config.GetString( "ListIndex" );
			}

			// Use the vertical grid layout
			ProdGridLayout = 1;
			// Defaults to 1 (vertical layout, per the comment above); a configured integer
			// replaces it.
			if ( Config.Exists( "ProdGridLayout" ) ) {
				ProdGridLayout = Config.GetInt32( "ProdGridLayout" );
			}

			// Default client state for agent on startup
			DefaultState = "MA";
			if ( Config.Exists( "DefaultState" ) ) {
				DefaultState = Config.GetString( "DefaultState" );
			}

			// Internet Service
			ServiceURL = "https://service.example/Service/Service.asmx";
			// ServiceURL, ServiceTimeout, ServiceGate and ServiceKey are each overridable
			// separately and are passed into Info unchanged.
			ServiceTimeout = 30000;
			ServiceGate = "YOUR_SERVICE_GATE";
			ServiceKey = "YOUR_SERVICE_KEY";
			if ( Config.Exists( "ServiceURL" ) ) {
				ServiceURL = Config.GetString( "ServiceURL" );
			}
			if ( Config.Exists( "ServiceTimeout" ) ) {
				ServiceTimeout = Config.GetInt32( "ServiceTimeout" );
			}
			if ( Config.Exists( "ServiceGate" ) ) {
				ServiceGate = Config.GetString( "ServiceGate" );
			}
			if ( Config.Exists( "ServiceKey" ) ) {
				ServiceKey = Config.GetString( "ServiceKey" );
			}
			UpdateBuild = "CAG_EIA";
			UpdateDelay = "DayCount=1";
			if ( Config.Exists( "UpdateBuild" ) ) {
				UpdateBuild = Config.GetString( "UpdateBuild" );
			}
			if ( Config.Exists( "UpdateDelay" ) ) {
				UpdateDelay = Config.GetString( "UpdateDelay" );
			}
			// UpdateLast and UpdateNext always start empty and are not read from config.
			UpdateLast = 0;
			UpdateNext = string.Empty;

			// Starts empty. It stays empty when the key is missing or its value is blank after
			// trimming.
			CompanyLink = new ArrayList();
			if ( Config.Exists( "CompanyLink" ) ) {
				CompanyLink.Clear();
				string link_text = Config.GetString( "CompanyLink" ).Trim();
				if ( link_text.Length > 0 ) {
					// Values are split on '|' and each piece is trimmed, so " a | b " gives two
					// entries, "a" and "b". Doubled separators such as "a||b" add an empty entry
					// between them.
					string[] links = link_text.Split( '|' );
					foreach ( string link in links ) {
						CompanyLink.Add( link.Trim() );
					}
				}
			}

			// Read as an integer, so any nonzero value from config is kept as is rather than
			// reduced to a flag.
			CanFireLight = 0;
			if ( Config.Exists( "CanFireLight" ) ) {
				CanFireLight = Config.GetInt32( "CanFireLight" );
			}

			// Empty unless config provides a value.
			UnlockPass = string.Empty;
			if ( Config.Exists( "UnlockPass" ) ) {
				UnlockPass = Config.GetString( "UnlockPass" );
			}

			// Info section of the profile - product
			string provide_comment = "Fixed Indexed Annuity";
			// The _Comment and _Extension values go only into Info and are not kept in fields.
			if ( Config.Exists( "_Comment" ) ) {
				provide_comment = Config.GetString( "_Comment" );
			}
			string provide_extension = "CAG";
			if ( Config.Exists( "_Extension" ) ) {
				provide_extension = Config.GetString( "_Extension" );
			}
			// Filled only after every config read, so Info holds the overridden values, not the
			// defaults.
			Info["NameCompany"] = NameCompany;
			Info["NameProduct"] = NameProduct;
			Info["Profiles"] = "Product";
			// ProductIndex is written only when ListIndex is non-empty; otherwise the key is not
			// set by this constructor.
			if ( ListIndex.Length > 0 ) {
				Info["ProductIndex"] = ListIndex;
			}
			Info["ProductClass"] = "EIA";
			Info["ProductType"] = "SPDA,FPDA";
			Info["ServiceURL"] = ServiceURL;
			Info["ServiceTimeout"] = ServiceTimeout;
			Info["ServiceGate"] = ServiceGate;
			Info["ServiceKey"] = ServiceKey;
			Info["UpdateBuild"] = UpdateBuild;
			Info["UpdateDelay"] = UpdateDelay;
			// Stores only the file name, so the directory part of RName is dropped.
			Info["ResourceFile"] = Path.GetFileName( RName );
			Info["About"] = "About.BMP";
			Info["_Comment"] = provide_comment;
			Info["_Extension"] = provide_extension;

			BetaRelease = new Packet();

			// Cleared before ResolveHomeOffice runs, so the resolver starts from the locked state.
			IsHomeOffice = false;
			ResolveHomeOffice();

			// Likewise cleared before ResolveDebug, so debug is off unless the resolver turns it
			// on.
			IsDebug = false;
			ResolveDebug();

			// Language
			font_size = 0;

			// Starts as an empty packet.
			solution_in = new Packet();

			// lang_document starts empty. lang_table is filled below with English defaults keyed
			// by name, so every key has text before any language document is applied.
			lang_document = new XmlDocument();
			lang_table = new LangStrTable();

			// Messages
			lang_table["MessHeading"] = "Error";
			// Several messages share one text under different keys, for example "Error" as
			// MessHeading, ErrHeading and ValidHeading, so each group can be reworded separately.
			lang_table["MessBeta"] = "This beta version of the software cannot use internet update.";
			lang_table["MessUrl"] = "Requires an internet connection.";
			// Confirm/Question
			lang_table["AskHeading"] = "Confirm";
			lang_table["AskSave"] = "Save changes?";
			lang_table["AskRemoveSig"] = "Remove the signature?";
			lang_table["AskContinue"] = "Continue?";
			// Errors
			lang_table["ErrHeading"] = "Error";
			lang_table["ErrFilter"] = "There are no products available.";
			lang_table["ErrProduct"] = "The product is no longer available.";
			lang_table["ErrOutput"] = "The output is empty.";
			lang_table["ErrPrint"] = "The printer is offline, out of paper, " +
				"or otherwise unavailable.  Correct the problem or select a " +
				"different printer.";
			lang_table["ErrExport"] = "Cannot export.  Is the file being used " +
				"by another process?";
			// Notes
			lang_table["NoteHeading"] = "Note";
			lang_table["NoteState"] = "The client state has been set to match the agent.";
			// Internal mods
			lang_table["HomeHeading"] = "Home Office Mode";
			lang_table["HomeUnlocked"] = "System unlocked.";
			lang_table["HomeLocked"] = "System locked.";
			lang_table["InternalHeading"] = "Internal";
			lang_table["DebugOn"] = "'Debug' mode is on.";
			lang_table["DebugOff"] = "'Debug' mode is off.";
			// Warning/Exclamation
			lang_table["WarnHeading"] = "Warning";
			lang_table["WarnWithdrawal"] = "You have selected both withdrawals " +
				"and an income rider.\r\n\r\nWould you like to remove the withdrawals?";

			lang_table["SexMale"] = "Male";
			lang_table["SexFemale"] = "Female";

			lang_table["StretchRMD0"] = "Non-Spouse Inherited";
			lang_table["StretchRMD1"] = "Non-Spouse Inherited IRA";
			lang_table["ModeAnnually"] = "Annually";
			lang_table["ModeSemiannually"] = "Semiannually";
			lang_table["ModeQuarterly"] = "Quarterly";
			lang_table["ModeMonthly"] = "Monthly";
			lang_table["WithTypeAmount"] = "Amount";
			lang_table["WithTypeRate"] = "Rate";
			lang_table["WithTypeInterest"] = "Interest";
			lang_table["WithTypeFree"] = "Free";
			lang_table["WithTypeRMD"] = "RMD";

			lang_table["MustView"] = "(See View)";
			lang_table["ViewMPCaption"] = "Premiums";
			lang_table["ViewMPAmount"] = "Amount";
			lang_table["ViewMWCaption"] = "Withdrawals";
			lang_table["ViewMWAmount"] = "Amount";

			// Validation messages
			lang_table["ValidHeading"] = "Error";
			lang_table["ValidDescription"] = "Enter the purpose.";
			lang_table["ValidAgentName"] = "Enter the agent name.";
			lang_table["ValidAgentNumber"] = "Enter the agent number.";
			lang_table["ValidOwnerName"] = "Enter the owner name.";
			lang_table["ValidOwn2Name"] = "Enter the joint owner name.";
			lang_table["ValidInsuredName"] = "Enter the annuitant name.";
			lang_table["ValidIns2Name"] = "Enter the joint annuitant owner name.";
			lang_table["ValidClientName"] = "Enter the client name.";
			lang_table["ValidProdList"] = "There are no products available for this client.";
			lang_table["ValidProdFilter"] = "The selected product requires an agency name.";

			// ValidDeceasedDODSecure carries its cutoff date inside the text itself, so changing
			// the rule means editing this string too.
			lang_table["ValidStretchDOB"] = "The client's date of birth is required for Inherited";
			lang_table["ValidDeceasedName"] = "Enter a deceased owner's name";
			lang_table["ValidDeceasedDOB"] = "Enter a deceased owner's date of birth";
			lang_table["ValidDeceasedDOD"] = "Enter a deceased owner's date of death";
			lang_table["ValidDeceasedDODSelf"] = "Enter a deceased owner's date of death on or after the deceased owner's date of birth";
			lang_table["ValidDeceasedDODClient"] = "Enter a deceased owner's date of death on or after the client's date of birth";
			lang_table["ValidDeceasedDODSecure"] = "Enter a deceased owner's date of death on or after 01/01/2020";

			lang_table["ValidRollRetPercent"] = "Enter a percent for one or more indexed strategies.";
			lang_table["ValidRollRetPremium"] = "Enter a premium.";

			// These messages carry tokens such as $Min, $Max, $Year and $Span inside the text. Any
			// replacement text should keep the same tokens.
			lang_table["ValidPercent"] = "Percent(s) must total 100%";
			lang_table["ValidMaxPercentDR"] = "The declared rate allocation cannot exceed $Max";
			lang_table["ValidMaxStrategy"] = "Allocation cannot exceed $Max indexed strategies";
			lang_table["ValidInitial"] = "Enter the initial premium.";
			lang_table["ValidPremium"] = "Enter a single premium from $Min to $Max";
			lang_table["ValidMP"] = "Enter a modal premium from $Min to $Max";
			lang_table["ValidMW"] = "Enter a modal withdrawal from $Min to $Max";
			lang_table["ValidMWYear"] = "The withdrawal must begin after year $Year";
			lang_table["ValidMWStrategyYear"] = "Withdrawals in years 1-$Year are unable to be illustrated at this time.";
			lang_table["ValidFeeRate"] = "Enter an advisory fee withdrawal rate up to $Max";
			lang_table["ValidRiderAgeSpan"] = "The client and spouse ages cannot be more than $Span years apart.";
			lang_table["ValidRiderAgeMinimum"] = "Income is not available until the younger of client and spouse reach age $Min.";

			lang_table["ValidLifeName"] = "Enter the insured name.";
			lang_table["ValidLifeAge"] = "The older of client and insured must be from age $Min to $Max.";

			lang_table["ValidAnnOption"]= "Select settlement options.";
			lang_table["ValidAnnJointAge"]= "The joint annuitant age at settlement must be from $Min to $Max.";

			// Find/Target
			lang_table["FindMPCaption"] = "Find Premiums";
			lang_table["FindMWCaption"] = "Find Withdrawals";
			lang_table["FindKey"] = "Find";
			lang_table["FindHeading"] = "Find";
			lang_table["FindPremNone"] = "No premium is required to reach the target.";
			lang_table["FindPremMin"] = "The result was below the minimum amount.";
			lang_table["FindPremMax"] = "The result was above the maximum amount.";
			lang_table["FindWithNone"] = "The target cannot be reached if any withdrawal is taken.";
			lang_table["FindWithMin"] = "The result was below the minimum amount.";
			lang_table["FindWithMax"] = "The result was above the maximum amount.";

			// Product grid
			lang_table["GridProductName"] = "Name";
			lang_table["GridProductBonus"] = "Bonus";
			lang_table["GridProductPremium"] = "Premium";
			lang_table["GridProductSurrender"] = "Surrender";
			lang_table["GridProductCharge"] = "Charge";
			lang_table["GridProductPeriod"] = "Period";
			lang_table["GridProductYears"] = "Years";
			lang_table["GridProductGuaranteed"] = "Guaranteed";
			lang_table["GridProductIllustrated"] = "Current";
			lang_table["GridProductDeclared"] = "Declared";
			lang_table["GridProductInterest"] = "Interest";
			lang_table["GridProductRate"] = "Rate";

			// Strategy grid
			lang_table["GridStrategyHead"] = "Strategy";
			lang_table["GridStrategyPercent"] = "Percent";
			lang_table["GridStrategyTotal"] = "Total";

			// Summary grid
			lang_table["GridSummaryValues"] = "Values";
			lang_table["GridSummaryDeclared"] = "Declared Rate Strategy";
			lang_table["GridSummaryIndexed"] = "Indexed Strategy Scenario";
			lang_table["GridSummaryTotal"] = "Total Contract Values";
			lang_table["GridSummaryAt"] = "At";
			lang_table["GridSummaryAge"] = "Age";
			lang_table["GridSummaryStart"] = "Start";
			lang_table["GridSummaryEnd"] = "End";
			lang_table["GridSummaryOf"] = "Of";
			lang_table["GridSummaryContract"] = "Contract";
			lang_table["GridSummaryYear"] = "Year";
			lang_table["GridSummaryPurchase"] = "Purchase";
			lang_table["GridSummaryPayment"] = "Payment";
			lang_table["GridSummaryAccount"] = "Account";
			lang_table["GridSummaryValue"] = "Value";
			lang_table["GridSummarySurrender"] = "Surrender";
			lang_table["GridSummaryDeath"] = "Death";
			lang_table["GridSummaryBenefit"] = "Benefit";
			lang_table["GridSummaryChange"] = "Change";
			lang_table["GridSummaryInterest"] = "Interest";
			lang_table["GridSummaryRate"] = "Rate";
			lang_table["GridSummaryWithdrawal"] = "Withdrawal";
			lang_table["GridSummaryIncome"] = "Income";
			lang_table["GridSummaryRider"] = "Rider";
			lang_table["GridSummaryCharge"] = "Charge";
			lang_table["GridSummaryNA"] = "n/a";

			// Output
			lang_table["OutputTitle"] = "Annuity Illustration";

			// Last assignment in the constructor, leaving lock_push at zero once setup is
			// complete.
			lock_push = 0;
		}
	}
}

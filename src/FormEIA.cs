/*
 * Declares the state of the FormEIA window, a subclass of ProdForm. It holds text and numeric
 * settings, a set of Packet values, two untyped lists, a run of boolean flags, and the Windows
 * Forms controls behind its menu, tab pages and input fields. No methods or initialisers appear,
 * so every field starts at its C# default until it is assigned. That default is null for strings,
 * packets, lists, documents and controls, false for the flags, and zero for the int and long
 * values.
 */
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;

using Library;




namespace FormEIA
{
	public partial class FormEIA : ProdForm
	{
		private	string				RName;

		private	Sizer				TheSizer;
		
		private	string				IPath;
		private	string				IName;
		private	InitFile			Init;
		private	ProdProfile			Profile;
		private	string				master_profile;
		
		private	ProdFormMode		Mode;

		/// <summary>
		/// These seven Packet fields and DataPreview, BetaRelease and solution_in below are
		/// separate references of the same type. Each is null until assigned, so any read before
		/// that point has no packet to work with.
		/// </summary>
		private	Packet				DataProduct;
		private	Packet				DataDescribe;
		private	Packet				DataPerson;
		private	Packet				DataIn;
		private	Packet				DataOut;
		private	Packet				DataOptPrint;
		private	Packet				DataOptGraph;
		
		private	Packet				DataPreview;

		/// <summary>
		/// ArrayList stores its elements as object. Anything read back from GraphList therefore
		/// needs a cast to its real type, and nothing here stops items of different types from
		/// sitting in the same list.
		/// </summary>
		private	ArrayList			GraphList;
		private	Graph				TheGraph;
		private	Canvas				TheCanvas;

		private	string				TheAgency;
		private	string				TheGroup;
		/// <summary>
		/// HasFireLight is a bool, while CanFireLight further down is an int. The two cannot be
		/// compared directly without a conversion.
		/// </summary>
		private	bool				HasFireLight;

		private	MyAge				TheAge;
		private	MyState				TheState;
		
		private	MyStore				TheStore;
		private	string				StoreName;

		private	string				CompIndex;
		private	string				CompName;
		private	string				ProdIndex;
		private	string				ProdName;
		private	string				ProdClass;
		private	string				ProdType;
		private	string				ProdApp;
		private	string				ProdUrl;
		
		private	bool				NoDR;
		
		private	bool				RiderNoteTempSuspend;

		/// <summary>
		/// These four ints start at zero. Code that uses them as ages or counts of years gets zero
		/// for each until they are set.
		/// </summary>
		private	int					AgeStart;
		private	int					AgeStop;
		private	int					AgeExpire;
		private	int					YearsPrem;

		private	ProxyMode			p_mode;
		private	ProxySetup			p_setup;
		
		private	StateList			s_list;

		private	string				NameCompany;
		private	string				NameProduct;

		private	string				ListIndex;
		private	int					ProdGridLayout;

		private	string				DefaultState;
		
		private	string				ServiceURL;
		private	int					ServiceTimeout;
		private	string				ServiceGate;
		private	string				ServiceKey;

		private	string				UpdateBuild;
		
		private	string				UpdateDelay;
		/// <summary>
		/// UpdateLast is the only one of these three held as a long. UpdateDelay and UpdateNext are
		/// strings, so arithmetic or ordering between them needs a parse first.
		/// </summary>
		private	long				UpdateLast;
		private	string				UpdateNext;

		/// <summary>
		/// CompanyLink is another untyped ArrayList, so the same casting applies to whatever it
		/// holds.
		/// </summary>
		private	ArrayList			CompanyLink;
		
		/// <summary>
		/// CanFireLight is held as an int rather than a bool, so it can take more values than true
		/// and false.
		/// </summary>
		private	int					CanFireLight;
		private	string				UnlockPass;
		
		private	string				OnlineHelp;
		private	string				OnlineTutor;

		private	Packet				BetaRelease;

		private	bool				IsHomeOffice;
		private	bool				IsDebug;
		
		/// <summary>
		/// These seven flags and ValidPreview below have no logic attached here. They all begin
		/// false when the form is constructed, and each stays false until it is set.
		/// </summary>
		private	bool				ValidProdList;
		private	bool				ValidProduct;
		private	bool				ValidValue;
		private	bool				ValidSummary;
		private	bool				ValidGraphMake;
		private	bool				ValidGraphShow;
		private	bool				ValidOutput;

		private	bool				ValidPreview;
		
		/// <summary>
		/// QuoteDirty starts false, like the validity flags above.
		/// </summary>
		private	bool				QuoteDirty;

		/// <summary>
		/// font_size is zero until assigned, so it has no usable size before then.
		/// </summary>
		private	int					font_size;
		
		private	Packet				solution_in;
		
		/// <summary>
		/// XmlDocument from System.Xml holds an in-memory DOM. lang_document stays null until a
		/// document is assigned, as does lang_table beside it.
		/// </summary>
		private	XmlDocument			lang_document;
		private	LangStrTable		lang_table;
		
		
		
		
		
		private	int					lock_push;
		/// <summary>
		/// In the Windows Forms pattern, this container collects components that are not child
		/// controls, so they can be disposed of together with the form.
		/// </summary>
		private IContainer components;
		/// <summary>
		/// From here on, the fields are the form's controls. They include the OK and Cancel buttons
		/// and their panel, the main menu strip with its File, View and Help items, the TabControl
		/// with its pages, and the text boxes, drop-downs, radio buttons, check boxes, labels and
		/// custom controls on each page.
		/// </summary>
		private Panel PanelPush;
		private Button PushCancel;
		private Button PushOK;
		private MenuStrip MenuMain;
		private ToolStripMenuItem MainFile;
		private ToolStripMenuItem MainFileNew;
		private ToolStripMenuItem MainFileOpen;
		private ToolStripMenuItem MainFileSave;
		private ToolStripMenuItem MainFileSaveAs;
		private ToolStripMenuItem MainView;
		private ToolStripMenuItem MainHelp;
		private TabControl TabMain;
		private TabPage PageAgent;
		private TabPage PageClient;
		/// <summary>
		/// ToolStripSeparator draws a divider between the menu items on either side of it. It
		/// carries no command of its own.
		/// </summary>
		private ToolStripSeparator MainFileLine0;
		private ToolStripMenuItem MainFileBackup;
		private ToolStripMenuItem MainFileRestore;
		private ToolStripSeparator MainFileLine1;
		private ToolStripMenuItem MainFileUpdate;
		private ToolStripSeparator MainFileLine2;
		private ToolStripMenuItem MainFileExit;
		/// <summary>
		/// MainViewSize is declared with five sub-items ranging from smallest to largest.
		/// </summary>
		private ToolStripMenuItem MainViewSize;
		private ToolStripMenuItem MainViewSizeSmallest;
		private ToolStripMenuItem MainViewSizeSmall;
		private ToolStripMenuItem MainViewSizeMedium;
		private ToolStripMenuItem MainViewSizeLarge;
		private ToolStripMenuItem MainViewSizeLargest;
		private ToolStripMenuItem MainHelpContents;
		private ToolStripSeparator MainHelpLine0;
		private ToolStripMenuItem MainHelpTutorial;
		private ToolStripSeparator MainHelpLine1;
		private ToolStripMenuItem MainHelpAbout;
		private TabPage PageDescription;
		private TabPage PageProduct;
		private TabPage PageOutlay;
		private TabPage PageIncome;
		private TabPage PageSummary;
		private TabPage PageGraph;
		private TabPage PagePreview;
		private TextBox TextAgentLicense;
		private Label LabelAgentLicense;
		private TextBox TextAgentNumber;
		private Label LabelAgentNumber;
		private TextBox TextAgentEMail;
		private Label LabelAgentEMail;
		private TextBox TextAgentPhone;
		private Label LabelAgentPhone;
		private TextBox TextAgentZip;
		private ComboBox DropAgentState;
		private Label LabelAgentZip;
		private Label LabelAgentState;
		private TextBox TextAgentCity;
		private Label LabelAgentCity;
		private TextBox TextAgentAddress;
		private Label LabelAgentAddress;
		private TextBox TextAgentAgency;
		private Label LabelAgentAgency;
		private TextBox TextAgentNameLast;
		private Label LabelAgentNameLast;
		private TextBox TextAgentNameMiddle;
		private Label LabelAgentNameMiddle;
		private TextBox TextAgentNameFirst;
		private Label LabelAgentName;
		private Label LabelAgentNameFirst;
		/// <summary>
		/// Windows Forms makes radio buttons that share a parent container mutually exclusive.
		/// Pairs such as the female and male buttons rely on that, not on any code here.
		/// </summary>
		private RadioButton RadioClientSexFemale;
		private RadioButton RadioClientSexMale;
		private Label LabelClientSex;
		private TextBox TextClientAge;
		private Label LabelClientAge;
		private CtrlDate DateClientDOB;
		private CheckBox CheckClientDOB;
		private Label LabelClientDOB;
		private TextBox TextClientZip;
		private ComboBox DropClientState;
		private Label LabelClientZip;
		private Label LabelClientState;
		private TextBox TextClientCity;
		private Label LabelClientCity;
		private TextBox TextClientAddress;
		private Label LabelClientAddress;
		private TextBox TextClientNameLast;
		private Label LabelClientNameLast;
		private TextBox TextClientNameMiddle;
		private Label LabelClientNameMiddle;
		private TextBox TextClientNameFirst;
		private Label LabelClientName;
		private Label LabelClientNameFirst;
		private GroupBox GroupIllustration;
		private ComboBox DropPropState;
		private Label LabelPropState;
		private TextBox TextDescription;
		private Label LabelDescription;
		private Label TextRemoteAge;
		private Label TextRemoteSex;
		private Label TextRemoteName;
		private Label LabelRemoteSex;
		private Label LabelRemoteAge;
		private Label LabelRemoteName;
		private Label LabelRemoteHead;
		private CtrlLedger GridProduct;
		private Label LabelProductHead;
		private ComboBox DropProduct;
		private Label LabelProduct;
		private GroupBox GroupWithdrawal;
		private GroupBox GroupPremium;
		private Panel PanelPremFlexible;
		private Button PushFindPremFlexible;
		private Button PushViewPremFlexible;
		private ComboBox DropPremMode;
		private TextBox TextPremFlexible;
		private Label LabelPremFlexible;
		private Panel PanelAnn;
		private GroupBox GroupAnnOption;
		private GroupBox GroupAnnPeriod;
		private ComboBox DropAnnPeriod;
		private Label LabelAnnPeriod;
		private GroupBox GroupAnnJoint;
		private Label LabelJointAnnAge;
		private CheckBox CheckJointSpouse;
		private RadioButton RadioJointSexFemale;
		private RadioButton RadioJointSexMale;
		private Label LabelJointSex;
		private TextBox TextJointAge;
		private Label LabelJointAge;
		private CtrlDate DateJointDOB;
		private CheckBox CheckJointDOB;
		private Label LabelJointDOB;
		/// <summary>
		/// Nine check boxes are declared here, from CheckAnnOpt8 down to CheckAnnOpt0.
		/// </summary>
		private CheckBox CheckAnnOpt8;
		private CheckBox CheckAnnOpt7;
		private CheckBox CheckAnnOpt6;
		private CheckBox CheckAnnOpt5;
		private CheckBox CheckAnnOpt4;
		private CheckBox CheckAnnOpt3;
		private CheckBox CheckAnnOpt2;
		private CheckBox CheckAnnOpt1;
		private CheckBox CheckAnnOpt0;
		private GroupBox GroupAnnAge;
		private ComboBox DropAnnYear;
		private Label LabelAnnYear;
		private ComboBox DropAnnAge;
		private Label LabelAnnAge;
		private Panel PanelRider;
		private GroupBox GroupRiderOption;
		/// <summary>
		/// The three RadioRiderOpt buttons are declared out of order, with 2 before 1 and 0, and
		/// are separated by the spouse group box. Field order in the class does not decide how they
		/// are laid out or grouped.
		/// </summary>
		private RadioButton RadioRiderOpt2;
		private GroupBox GroupRiderSpouse;
		private TextBox TextSpouseAge;
		private Label LabelSpouseAge;
		private CtrlDate DateSpouseDOB;
		private CheckBox CheckSpouseDOB;
		private Label LabelSpouseDOB;
		private RadioButton RadioRiderOpt1;
		private RadioButton RadioRiderOpt0;
		private GroupBox GroupRiderAge;
		private ComboBox DropRiderYear;
		private Label LabelRiderYear;
		private ComboBox DropRiderAge;
		private Label LabelRiderAge;
		private CheckBox CheckRiderNow;
		private ComboBox DropRiderItem;
		private Label LabelRiderItem;
		private RadioButton RadioIncAnn;
		private RadioButton RadioIncRider;
		private RadioButton RadioIncNone;
		private CtrlLedger GridSummary;
		private Label LabelSummaryHead;
		private CtrlFloatGraph PreviewGraph;
		private GroupBox GroupGraph;
		private RadioButton RadioGraph1;
		private RadioButton RadioGraph0;
		private Label LabelGraphText;
		private CtrlPreview PreviewPrint;
		private Button PushExportPDF;
		private Button PushPrint;
		private GroupBox GroupPrint;
		private CheckBox CheckPrintGraph;
		private CheckBox CheckPrintLedger;
		private CheckBox CheckPrintCover;
		private Button PushUrl;
		private GroupBox GroupRiderLife;
		private TextBox TextLifeName;
		private Label LabelLifeName;
		private TextBox TextLifeAge;
		private Label LabelLifeAge;
		private CtrlDate DateLifeDOB;
		private CheckBox CheckLifeDOB;
		private Label LabelLifeDOB;
		private Panel PanelWithdrawal;
		private Button PushFindWith;
		private Button PushViewWith;
		private ComboBox DropWithMode;
		private TextBox TextWithAmount;
		private ComboBox DropWithType;
		private Panel PanelFee;
		private Panel PanelFeeRate;
		private TextBox TextFeeRate;
		private Label LabelFeeRate;
		private CheckBox CheckHasFeeRate;
		private Panel PanelStrategy;
		private CtrlLedger GridStrategy;
		private Panel PanelPremSingle;
		private Button PushFindPremSingle;
		private TextBox TextPremSingle;
		private Label LabelPremSingle;
		private Panel PanelSolution;
		private Label label1;
		/// <summary>
		/// LinkLabel shows clickable link text and raises its LinkClicked event when clicked.
		/// </summary>
		private LinkLabel LinkSolution;
		private CheckBox CheckPrintIncome;
		private CheckBox CheckFireLight;
		private Button PushFireLight;
		/// <summary>
		/// The owner and insured tab pages come after the preview page in field order. Declaration
		/// order does not set their order in the TabControl.
		/// </summary>
		private TabPage PageOwner;
		private TabPage PageInsured;
		/// <summary>
		/// The second-insured section pairs CheckHasIns2 with PanelIns2. The same check box and
		/// panel pairing repeats for the second owner and for the owner below.
		/// </summary>
		private GroupBox GroupIns2;
		private Label LabelHasIns2;
		private CheckBox CheckHasIns2;
		private Panel PanelIns2;
		private RadioButton RadioIns2SexFemale;
		private RadioButton RadioIns2SexMale;
		private Label LabelIns2Sex;
		private TextBox TextIns2Age;
		private Label LabelIns2Age;
		private CtrlDate DateIns2DOB;
		private CheckBox CheckIns2DOB;
		private Label LabelIns2DOB;
		private Label LabelIns2NameFirst;
		private Label LabelIns2Name;
		private TextBox TextIns2NameFirst;
		private Label LabelIns2NameMiddle;
		private TextBox TextIns2NameMiddle;
		private Label LabelIns2NameLast;
		private TextBox TextIns2NameLast;
		private GroupBox GroupInsured;
		private TextBox TextInsuredNameMiddle;
		private RadioButton RadioInsuredSexFemale;
		private TextBox TextInsuredCity;
		private RadioButton RadioInsuredSexMale;
		private Label LabelInsuredState;
		private TextBox TextInsuredNameFirst;
		private Label LabelInsuredCity;
		private Label LabelInsuredSex;
		private Label LabelInsuredZip;
		private Label LabelInsuredNameFirst;
		private TextBox TextInsuredAddress;
		private TextBox TextInsuredAge;
		private ComboBox DropInsuredState;
		private Label LabelInsuredName;
		private Label LabelInsuredAddress;
		private Label LabelInsuredAge;
		private TextBox TextInsuredZip;
		private Label LabelInsuredNameMiddle;
		private TextBox TextInsuredNameLast;
		private CtrlDate DateInsuredDOB;
		private Label LabelInsuredDOB;
		private Label LabelInsuredNameLast;
		private CheckBox CheckInsuredDOB;
		private GroupBox GroupOwn2;
		private Label LabelHasOwn2;
		private CheckBox CheckHasOwn2;
		private Panel PanelOwn2;
		private RadioButton RadioOwn2SexFemale;
		private RadioButton RadioOwn2SexMale;
		private Label LabelOwn2Sex;
		private TextBox TextOwn2Age;
		private Label LabelOwn2Age;
		private CtrlDate DateOwn2DOB;
		private Label LabelOwn2DOB;
		private CheckBox CheckOwn2DOB;
		private GroupBox GroupOwner;
		private Label LabelHasOwner;
		private CheckBox CheckHasOwner;
		private Panel PanelOwner;
		private TextBox TextOwnerCity;
		private Label LabelOwnerState;
		private Label LabelOwnerCity;
		private Label LabelOwnerZip;
		private TextBox TextOwnerAddress;
		private ComboBox DropOwnerState;
		private Label LabelOwnerAddress;
		private TextBox TextOwnerZip;
		private RadioButton RadioOwnerSexFemale;
		private RadioButton RadioOwnerSexMale;
		private Label LabelOwnerSex;
		private TextBox TextOwnerAge;
		private Label LabelOwnerAge;
		private CtrlDate DateOwnerDOB;
		private Label LabelOwnerDOB;
		private CheckBox CheckOwnerDOB;
		private Panel PanelTax;
		private Panel PanelType;
		/// <summary>
		/// RadioType0 and RadioType1 share PanelType as a declared neighbour, next to the tax
		/// drop-down DropTax.
		/// </summary>
		private RadioButton RadioType1;
		private RadioButton RadioType0;
		private Label LabelType;
		private ComboBox DropTax;
		private Label LabelTax;
		private Label LabelOwn2NameFirst;
		private Label LabelOwn2Name;
		private TextBox TextOwn2NameFirst;
		private Label LabelOwn2NameMiddle;
		private TextBox TextOwn2NameMiddle;
		private Label LabelOwn2NameLast;
		private TextBox TextOwn2NameLast;
		private Label LabelOwnerNameFirst;
		private Label LabelOwnerName;
		private TextBox TextOwnerNameFirst;
		private Label LabelOwnerNameMiddle;
		private TextBox TextOwnerNameMiddle;
		private Label LabelOwnerNameLast;
		private TextBox TextOwnerNameLast;
		private TextBox TextWithRate;
		private Button PushRollRet;
		private Label LabelFiltered;
		/// <summary>
		/// CheckStretchRMD sits beside PanelStretchRMD. The deceased group inside it has its own
		/// name text box and two CtrlDate fields, one for each of its two dates.
		/// </summary>
		private CheckBox CheckStretchRMD;
		private Panel PanelStretchRMD;
		private GroupBox GroupRMDDeceased;
		private TextBox TextDeceasedName;
		private Label LabelDeceasedName;
		private Label LabelDeceasedDOD;
		private Label LabelDeceasedDOB;
		private CtrlDate DateDeceasedDOD;
		private CtrlDate DateDeceasedDOB;
		private Panel PanelInherited;
		/// <summary>
		/// PanelAgentGroup, DropAgentGroup and LabelAgentGroup close the list of controls. They are
		/// declared alongside the TheGroup string field kept with the other settings near the top.
		/// </summary>
		private Panel PanelAgentGroup;
		private ComboBox DropAgentGroup;
		private Label LabelAgentGroup;
		
		
		
	}
}

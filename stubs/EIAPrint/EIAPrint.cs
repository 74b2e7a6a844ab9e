// Replacement of the print engine that the product profile names by ObjPrint (EIAPrint.dll): draws the
// illustration on the form's Canvas from the packets it is handed (cover, ledger, option and income pages
// as DataOptPrint asks). Page sizes and positions are in twips (1/1440 inch).
using System;
using System.Collections;
using System.Drawing;
using Library;

namespace EIAPrint
{
	public class ObjPrint : IProdPrint
	{
		private const int PageWidth = 12240, PageHeight = 15840, Margin = 1080;
		private const int Right = PageWidth - Margin;
		private const int RowHeight = 230;
		private const string FontName = "Arial";

		private ProdProfile profile;
		private Packet person, data_in, data_out;
		private Canvas canvas;
		private int page_no, page_total;
		private int age_start, age_expire;
		private string product_name;

		public void Invoke(ProdProfile profile, Packet data_person, Packet data_in, Packet data_out, Packet data_optprint, Canvas the_canvas)
		{
			this.profile = profile;
			person = data_person;
			this.data_in = data_in;
			this.data_out = data_out;
			canvas = the_canvas;
			product_name = profile.GetString("Name").Replace("[SM]", string.Empty).Trim();
			age_start = data_out.GetInt32("AgeStart");
			age_expire = data_out.GetInt32("AgeExpire");
			if (age_start == 0 && age_expire == 0) {
				age_start = data_in.GetInt32("AgeStart");
				age_expire = data_in.GetInt32("AgeExpire");
			}
			int income_mode = data_in.GetInt32("IncomeMode");

			bool cover = data_optprint.GetInt32("PageCover") == 1;
			bool ledger = data_optprint.GetInt32("PageLedger") == 1;
			bool option = data_optprint.GetInt32("PageOption") == 1 && (income_mode == 1 || income_mode == 2);
			bool income = data_optprint.GetInt32("PageIncome") == 1 && income_mode == 1;
			int ledger_pages = ledger ? Math.Max(1, (age_expire - age_start + LedgerRows - 1) / LedgerRows) : 0;
			page_total = (cover ? 1 : 0) + ledger_pages + (option ? 1 : 0) + (income ? 1 : 0);
			page_no = 0;

			if (cover) DrawCover();
			for (int k = 0; k < ledger_pages; k++) DrawLedger(age_start + k * LedgerRows);
			if (option) {
				if (income_mode == 1) DrawRiderOption();
				else DrawAnnuitization();
			}
			if (income) DrawIncome();
		}

		//// Pages

		private void DrawCover()
		{
			int y = StartPage("Fixed Indexed Annuity Illustration");
			string type = data_in.GetInt32("Type") == 1 ? "Qualified" : "Non-Qualified";
			if (data_in.GetString("TaxName").Length > 0) type = data_in.GetString("TaxName");

			y = Heading(y, "Prepared for");
			y = Field(y, "Client", person.GetString("ClientName"));
			y = Field(y, "Age / Sex", person.GetInt32("ClientAge") + " / " + (person.GetInt32("ClientSex") == 1 ? "Female" : "Male"));
			y = Field(y, "State", data_in.GetString("PropStateName"));
			y += 120;
			y = Heading(y, "Prepared by");
			y = Field(y, "Agent", person.GetString("AgentName"));
			string address = Join(", ", person.GetString("AgentAddress"), person.GetString("AgentCity"),
				Join(" ", person.GetString("AgentStateCode"), person.GetString("AgentZip")));
			y = Field(y, "Address", address);
			y = Field(y, "Phone / E-mail", Join(" / ", person.GetString("AgentPhone"), person.GetString("AgentEMail")));
			y = Field(y, "Agent number", Join(" / ", person.GetString("AgentNumber"), person.GetString("AgentLicense")));
			y += 120;
			y = Heading(y, "Contract");
			y = Field(y, "Product", product_name);
			y = Field(y, "Contract type", type);
			y = Field(y, "Premium", data_in.GetString("TextPremium"));
			if (data_in.GetString("TextWithdrawal").Length > 0) y = Field(y, "Withdrawals", data_in.GetString("TextWithdrawal"));
			if (data_in.GetDecimal("FeeRate") > 0) y = Field(y, "Advisory fee", Percent(data_in.GetDecimal("FeeRate")));
			y += 120;

			y = Heading(y, "Premium allocation");
			if (data_in.TestValue("StratDeclared") && data_in.GetDecimal("PercDeclared") > 0) {
				Packet d = data_in.GetPacket("StratDeclared");
				y = Allocation(y, d.GetString("TheName").Length > 0 ? d.GetString("TheName") : "Declared rate", data_in.GetDecimal("PercDeclared"));
			}
			int count = data_in.TestArray("StratIndexed") ? data_in.SizeArray("StratIndexed") : 0;
			for (int i = 0; i < count; i++) {
				Packet s = data_in.GetPacket("StratIndexed", i);
				decimal perc = s.GetDecimal("Percent");
				if (perc > 0) y = Allocation(y, s.GetString("TheName"), perc);
			}
			y += 120;

			string text = data_in.GetString("TextDescription");
			if (text.Length > 0) {
				y = Heading(y, "Description");
				y += canvas.TextBlock(Margin, y, Right - Margin, text, FontName, 9f, false) + 120;
			}

			// Client signature: a line with a hot spot above it, where the captured signature is drawn.
			int line_y = Math.Max(y + 900, PageHeight - Margin - 1200);
			int sig_width = 5400;
			canvas.Text(Margin, line_y - 1500, "I have read this illustration and I understand that values other than guaranteed values are not guaranteed.", FontName, 8f, false, StringAlignment.Near);
			CanvasSigTag tag = new CanvasSigTag();
			tag.name = "Client";
			tag.certify = false;
			tag.ratio = 5f;
			tag.baseline = 0.9f;
			tag.color = Color.Navy;
			int sig_height = (int)(sig_width / tag.ratio);
			canvas.SigTag(tag, new Rectangle(Margin, line_y - (int)(sig_height * tag.baseline), sig_width, sig_height));
			canvas.Line(Margin, line_y, Margin + sig_width, line_y, 15, Color.Black);
			canvas.Text(Margin, line_y + 130, "Client signature", FontName, 8f, false, StringAlignment.Near);
			canvas.Line(Margin + sig_width + 720, line_y, Right, line_y, 15, Color.Black);
			canvas.Text(Margin + sig_width + 720, line_y + 130, "Date", FontName, 8f, false, StringAlignment.Near);
			EndPage();
		}

		private const int LedgerRows = 48;
		// Right edges of the ledger's columns: year, age, premium, withdrawal, then guaranteed and illustrated
		// account, surrender and death values.
		private static readonly int[] LedgerX = new int[] { 1700, 2300, 3500, 4650, 5750, 6850, 7950, 9050, 10100, 11160 };

		private void DrawLedger(int first_age)
		{
			int y = StartPage("Annual Values");

			canvas.Rect(LedgerX[3] + 120, y, LedgerX[6] - LedgerX[3] - 60, RowHeight, Color.Gainsboro, true);
			canvas.Rect(LedgerX[6] + 120, y, LedgerX[9] - LedgerX[6] - 60, RowHeight, Color.Gainsboro, true);
			canvas.Text((LedgerX[3] + LedgerX[6]) / 2 + 90, y + 20, "Guaranteed", FontName, 8f, true, StringAlignment.Center);
			canvas.Text((LedgerX[6] + LedgerX[9]) / 2 + 90, y + 20, "Illustrated (non-guaranteed)", FontName, 8f, true, StringAlignment.Center);
			y += RowHeight + 40;
			string[] head = new string[] { "Year", "Age", "Premium", "Withdrawal", "Account", "Surrender", "Death", "Account", "Surrender", "Death" };
			for (int c = 0; c < head.Length; c++) {
				canvas.Text(LedgerX[c], y, head[c], FontName, 8f, true, StringAlignment.Far);
			}
			y += RowHeight;
			canvas.Line(Margin, y, Right, y, 15, Color.Black);
			y += 40;

			int freq = new int[] { 1, 2, 4, 12 }[Math.Min(3, Math.Max(0, data_in.GetInt32("ModePrem")))];
			int last = Math.Min(age_expire, first_age + LedgerRows);
			for (int age = first_age; age < last; age++) {
				if ((age - age_start) % 2 == 1) canvas.Rect(Margin - 60, y, Right - Margin + 60, RowHeight, Color.FromArgb(244, 244, 244), true);
				decimal premium = data_in.GetDecimal("MP", age) * freq;
				if (age == age_start) premium += data_in.GetDecimal("Premium");
				decimal with = data_out.GetDecimal("IW", age) + data_out.GetDecimal("IRB", age);
				string[] cell = new string[] {
					(age - age_start + 1).ToString(), age.ToString(), Money(premium), Money(with),
					Money(data_out.GetDecimal("GTRV", age)), Money(data_out.GetDecimal("GTSV", age)), Money(data_out.GetDecimal("GTDB", age)),
					Money(data_out.GetDecimal("ITRV", age)), Money(data_out.GetDecimal("ITSV", age)), Money(data_out.GetDecimal("ITDB", age)) };
				for (int c = 0; c < cell.Length; c++) {
					canvas.Text(LedgerX[c], y + 15, cell[c], FontName, 8f, false, StringAlignment.Far);
				}
				y += RowHeight;
			}
			canvas.Line(Margin, y, Right, y, 15, Color.Black);
			y += 120;
			canvas.TextBlock(Margin, y, Right - Margin, "Guaranteed values assume the minimum guaranteed crediting. Illustrated values assume the "
				+ "current caps, rates and index credits stay unchanged for every year shown; they are not guaranteed. "
				+ "Values are at the end of each contract year.", FontName, 7.5f, false);
			EndPage();
		}

		private void DrawRiderOption()
		{
			int y = StartPage("Income Rider");
			y = Field(y, "Rider", data_in.GetString("LIBRName"));
			y = Field(y, "Income starts", data_in.GetBoolean("LIBRNow") ? "now (age " + data_in.GetInt32("LIBRAge") + ")" : "at age " + data_in.GetInt32("LIBRAge"));
			y = Field(y, "Option", Words(data_in.GetString("LIBROption")));
			if (data_in.TestValue("LIBRSpouseAge")) y = Field(y, "Spouse age", data_in.GetInt32("LIBRSpouseAge").ToString());
			if (data_in.GetString("LIBRInsuredName").Length > 0) {
				y = Field(y, "Insured", data_in.GetString("LIBRInsuredName") + ", age " + data_in.GetInt32("LIBRInsuredAge"));
			}
			y += 240;
			y = canvas.TextBlock(Margin, y, Right - Margin, "The rider's income is shown below on the illustrated basis, "
				+ "with the rider charge taken from the account value each year.", FontName, 9f, false) + y + 200;
			y = IncomeTable(y, true);
			EndPage();
		}

		private void DrawAnnuitization()
		{
			int y = StartPage("Annuitization");
			int ann_age = data_in.GetInt32("ClientAnnAge");
			y = Field(y, "Annuitization age", ann_age.ToString());
			int count = data_in.TestArray("AnnOption") ? data_in.SizeArray("AnnOption") : 0;
			for (int i = 0; i < count; i++) {
				string option = Words(data_in.GetString("AnnOption", i));
				if (data_in.GetString("AnnOption", i) == "PeriodCertain") option += " (" + data_in.GetInt32("AnnPeriod") + " years)";
				y = Field(y, i == 0 ? "Settlement options" : string.Empty, option);
			}
			if (data_in.TestValue("JointAnnAge")) y = Field(y, "Joint annuitant age", data_in.GetInt32("JointAnnAge").ToString());
			y += 240;
			int at = Math.Max(age_start, Math.Min(age_expire - 1, ann_age - 1));
			y = Field(y, "Guaranteed account value", Money(data_out.GetDecimal("GTRV", at)));
			y = Field(y, "Illustrated account value", Money(data_out.GetDecimal("ITRV", at)));
			y += 240;
			canvas.TextBlock(Margin, y, Right - Margin, "The account value at the annuitization age is applied to the settlement options "
				+ "chosen. Payments depend on the rates in effect when the contract is annuitized.", FontName, 9f, false);
			EndPage();
		}

		private void DrawIncome()
		{
			int y = StartPage("Income Summary");
			y = Field(y, "Rider", data_in.GetString("LIBRName"));
			y = Field(y, "Summary", data_in.GetString("TextRider"));
			y += 240;
			y = IncomeTable(y, false);
			EndPage();
		}

		/// <summary>A row a year of rider income from the rider's start; with charges or with the running total.</summary>
		private int IncomeTable(int y, bool charges)
		{
			int[] x = new int[] { 2200, 3400, 5600, 7800, 10000 };
			string[] head = charges ? new string[] { "Year", "Age", "Rider income", "Rider charge", "Account value" }
				: new string[] { "Year", "Age", "Illustrated income", "Total to date", "Account value" };
			for (int c = 0; c < head.Length; c++) canvas.Text(x[c], y, head[c], FontName, 8f, true, StringAlignment.Far);
			y += RowHeight;
			canvas.Line(Margin, y, Right, y, 15, Color.Black);
			y += 40;
			decimal total = 0;
			int first = Math.Max(age_start, data_in.GetInt32("LIBRAge"));
			for (int age = first; age < age_expire && y < PageHeight - Margin - 600; age++) {
				decimal income = data_out.GetDecimal("IRB", age);
				total += income;
				string[] cell = charges
					? new string[] { (age - age_start + 1).ToString(), age.ToString(), Money(income),
						Money(data_out.GetDecimal("ICR", age)), Money(data_out.GetDecimal("ITRV", age)) }
					: new string[] { (age - age_start + 1).ToString(), age.ToString(), Money(income), Money(total), Money(data_out.GetDecimal("ITRV", age)) };
				for (int c = 0; c < cell.Length; c++) canvas.Text(x[c], y + 15, cell[c], FontName, 8f, false, StringAlignment.Far);
				y += RowHeight;
			}
			canvas.Line(Margin, y, Right, y, 15, Color.Black);
			return y + 120;
		}

		//// Page frame and pieces

		private int StartPage(string title)
		{
			page_no++;
			canvas.NewPage(PageWidth, PageHeight);
			string company = profile.GetString("Company().Name");
			canvas.Text(Margin, Margin - 360, company, FontName, 9f, false, StringAlignment.Near);
			canvas.Text(Right, Margin - 360, product_name, FontName, 9f, false, StringAlignment.Far);
			canvas.Line(Margin, Margin - 100, Right, Margin - 100, 20, Color.Black);
			canvas.Text(PageWidth / 2, Margin, title, FontName, 16f, true, StringAlignment.Center);
			return Margin + 700;
		}

		private void EndPage()
		{
			int y = PageHeight - Margin + 120;
			canvas.Line(Margin, y, Right, y, 10, Color.Black);
			string date = data_in.TestValue("DateOfProposal") ? data_in.GetDateTime("DateOfProposal").ToString("MMMM d, yyyy") : string.Empty;
			canvas.Text(Margin, y + 60, "Prepared " + date + " for " + person.GetString("ClientName"), FontName, 7.5f, false, StringAlignment.Near);
			canvas.Text(PageWidth / 2, y + 60, "This illustration is not valid without all its pages.", FontName, 7.5f, false, StringAlignment.Center);
			canvas.Text(Right, y + 60, "Page " + page_no + " of " + page_total, FontName, 7.5f, false, StringAlignment.Far);
		}

		private int Heading(int y, string text)
		{
			canvas.Text(Margin, y, text, FontName, 11f, true, StringAlignment.Near);
			y += 300;
			canvas.Line(Margin, y, Right, y, 10, Color.Gray);
			return y + 80;
		}

		private int Field(int y, string label, string value)
		{
			canvas.Text(Margin + 120, y, label, FontName, 9f, true, StringAlignment.Near);
			canvas.Text(Margin + 2800, y, value, FontName, 9f, false, StringAlignment.Near);
			return y + 260;
		}

		private int Allocation(int y, string name, decimal percent)
		{
			canvas.Text(Margin + 120, y, name, FontName, 9f, false, StringAlignment.Near);
			canvas.Text(Right - 120, y, Percent(percent), FontName, 9f, false, StringAlignment.Far);
			return y + 260;
		}

		private static string Money(decimal value)
		{
			return value == 0 ? "-" : value.ToString("$#,##0");
		}

		private static string Percent(decimal value)
		{
			return value.ToString("0.##") + "%";
		}

		/// <summary>"LifeOwnerSpouse" as "Life Owner Spouse".</summary>
		private static string Words(string tag)
		{
			System.Text.StringBuilder b = new System.Text.StringBuilder();
			foreach (char ch in tag) {
				if (char.IsUpper(ch) && b.Length > 0) b.Append(' ');
				b.Append(ch);
			}
			return b.ToString();
		}

		private static string Join(string glue, params string[] part)
		{
			ArrayList list = new ArrayList();
			foreach (string p in part) {
				if (p != null && p.Trim().Length > 0) list.Add(p.Trim());
			}
			return string.Join(glue, (string[])list.ToArray(typeof(string)));
		}
	}
}

// Replacement of the rolling-returns print engine (RollRetPrint.dll): draws the "Indexed Strategy Rolling
// Returns" page from the packets the form hands it (PushRollRet_Click) and the results of RollRetCalc.
// Reads the result keys of RollRetCalc from calc_data: Years, Periods, HistoryFrom, HistoryTo, PeriodFrom[k],
// PeriodTo[k], Return[k], BlendLow, BlendAverage, BlendHigh, and Result[s] {Name, FundIndex, MethodName, Percent,
// Cap, Part, Spread, Trigger, Term, Return[k], Low, Average, High} (returns in percent a year).
using System;
using System.Collections;
using System.Drawing;
using Library;

namespace RollRetPrint
{
	public class ObjPrint : IProdPrint
	{
		private const int PageWidth = 12240, PageHeight = 15840, Margin = 1080, Right = PageWidth - Margin;
		private const string FontName = "Arial";

		public void Invoke(ProdProfile profile, Packet data_person, Packet data_in, Packet data_out, Packet data_optprint, Canvas the_canvas)
		{
			if (data_optprint.GetInt32("PageReport") != 1) return;
			Canvas c = the_canvas;
			c.NewPage(PageWidth, PageHeight);
			string product = profile.GetString("Name").Replace("[SM]", string.Empty).Trim();
			c.Text(Margin, Margin - 360, profile.GetString("Company().Name"), FontName, 9f, false, StringAlignment.Near);
			c.Text(Right, Margin - 360, product, FontName, 9f, false, StringAlignment.Far);
			c.Line(Margin, Margin - 100, Right, Margin - 100, 20, Color.Black);
			c.Text(PageWidth / 2, Margin, "Indexed Strategy Rolling Returns", FontName, 16f, true, StringAlignment.Center);
			int y = Margin + 700;
			y = Field(c, y, "Client age", data_person.GetInt32("ClientAge").ToString());
			y = Field(c, y, "State", data_in.GetString("PropStateName"));
			y = Field(c, y, "Contract type", data_in.GetInt32("Type") == 1 ? "Qualified" : "Non-Qualified");
			y = Field(c, y, "Premium", data_in.GetDecimal("Premium").ToString("$#,##0"));
			y = Field(c, y, "Date", data_in.GetDateTime("DateOfProposal").ToString("MMMM d, yyyy"));
			y += 300;

			int years = data_out.GetInt32("Years");
			int strategies = data_out.TestArray("Result") ? data_out.SizeArray("Result") : 0;
			int periods = data_out.GetInt32("Periods");
			y = Field(c, y, "History", data_out.GetInt32("HistoryFrom") + " to " + data_out.GetInt32("HistoryTo")
				+ ", " + periods + " rolling periods of " + years + " years");
			y += 240;

			// The strategies: their crediting and the worst, average and best annual return of a period.
			int[] x = new int[] { Margin, 6500, 8500, 9400, 10300, Right };
			string[] head = new string[] { "Strategy", "Allocation", "Crediting", "Lowest", "Average", "Highest" };
			y = Header(c, x, y, head);
			decimal allocated = 0m;
			for (int s = 0; s < strategies; s++) {
				Packet r = data_out.GetPacket("Result", s);
				allocated += r.GetDecimal("Percent");
				c.Text(Margin, y, (s + 1) + ". " + r.GetString("Name"), FontName, 8.5f, false, StringAlignment.Near);
				y += 220;
				c.Text(Margin + 240, y + 20, Join(r.GetString("MethodName"), r.GetString("FundIndex"), r.GetInt32("Term") + "-year term"),
					FontName, 7f, false, StringAlignment.Near);
				string[] cell = new string[] { string.Empty,
					Percent(r.GetDecimal("Percent")), Terms(r),
					Percent(r.GetDecimal("Low")), Percent(r.GetDecimal("Average")), Percent(r.GetDecimal("High")) };
				y = Row(c, x, y, cell, false) + 60;
			}
			c.Line(Margin, y, Right, y, 10, Color.Gray);
			// The blended returns stand for the strategies listed, so the row shows their total.
			y = Row(c, x, y + 60, new string[] { "Allocation", Percent(allocated), string.Empty,
				Percent(data_out.GetDecimal("BlendLow")), Percent(data_out.GetDecimal("BlendAverage")), Percent(data_out.GetDecimal("BlendHigh")) }, true);
			c.Line(Margin, y, Right, y, 15, Color.Black);
			y += 400;

			// A row a period: each strategy's annual return and the allocation's.
			int shown = Math.Min(strategies, 5);
			int[] px = new int[shown + 2];
			string[] phead = new string[shown + 2];
			px[0] = Margin;
			phead[0] = "Period";
			for (int s = 0; s <= shown; s++) {
				px[s + 1] = 3600 + (Right - 3600) * (s + 1) / (shown + 1);
				phead[s + 1] = s < shown ? "Strategy " + (s + 1) : "Allocation";
			}
			y = Header(c, px, y, phead);
			for (int k = 0; k < periods; k++) {
				if (y > PageHeight - Margin - 1200) {
					c.NewPage(PageWidth, PageHeight);
					y = Header(c, px, Margin, phead);
				}
				string[] cell = new string[shown + 2];
				cell[0] = data_out.GetString("PeriodFrom", k) + " - " + data_out.GetString("PeriodTo", k);
				for (int s = 0; s < shown; s++) cell[s + 1] = Percent(data_out.GetPacket("Result", s).GetDecimal("Return", k));
				cell[shown + 1] = Percent(data_out.GetDecimal("Return", k));
				y = Row(c, px, y, cell, false);
			}
			c.Line(Margin, y, Right, y, 15, Color.Black);
			y += 200;
			c.TextBlock(Margin, y, Right - Margin, "Each return is the annual rate credited over a " + years + "-year period of the index "
				+ "history with each strategy's current crediting terms. Past index performance does not predict "
				+ "future credits; these figures are not guaranteed.", FontName, 8f, false);
		}

		private static int Header(Canvas c, int[] x, int y, string[] head)
		{
			c.Rect(Margin - 60, y - 40, Right - Margin + 120, 300, Color.Gainsboro, true);
			for (int k = 0; k < head.Length; k++) {
				c.Text(x[k], y, head[k], FontName, 8.5f, true, k == 0 ? StringAlignment.Near : StringAlignment.Far);
			}
			return y + 320;
		}

		private static int Row(Canvas c, int[] x, int y, string[] cell, bool bold)
		{
			for (int k = 0; k < cell.Length; k++) {
				c.Text(x[k], y, cell[k], FontName, 8.5f, bold, k == 0 ? StringAlignment.Near : StringAlignment.Far);
			}
			return y + 240;
		}

		// The strategy's own crediting terms: its trigger rate, or the cap, participation and spread it has.
		private static string Terms(Packet r)
		{
			if (r.GetDecimal("Trigger") > 0) return "Trigger " + Percent(r.GetDecimal("Trigger"));
			string terms = Join(r.GetDecimal("Cap") > 0 ? "Cap " + Percent(r.GetDecimal("Cap")) : string.Empty,
				r.GetDecimal("Part") != 100 ? "Participation " + Percent(r.GetDecimal("Part")) : string.Empty,
				r.GetDecimal("Spread") > 0 ? "Spread " + Percent(r.GetDecimal("Spread")) : string.Empty);
			return terms.Length > 0 ? terms : "Participation " + Percent(100);
		}

		private static string Join(params string[] part)
		{
			return string.Join(", ", Array.FindAll(part, p => p.Trim().Length > 0 && !p.StartsWith("0-")));
		}

		private static int Field(Canvas c, int y, string label, string value)
		{
			c.Text(Margin + 120, y, label, FontName, 9f, true, StringAlignment.Near);
			c.Text(Margin + 2800, y, value, FontName, 9f, false, StringAlignment.Near);
			return y + 260;
		}

		private static string Percent(decimal value)
		{
			return value.ToString("0.00") + "%";
		}
	}
}

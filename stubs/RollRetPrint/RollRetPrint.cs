// Stand-in for the rolling-returns print engine (RollRetPrint.dll): draws the "Indexed Strategy Rolling
// Returns" page from the packets the form hands it (PushRollRet_Click) and the results of RollRetCalc.
// Reads from calc_data: the array "Result" of packets {Tag, Name, Percent, Periods, Years, Low, Average,
// High} (returns in percent a year) and, for the whole allocation, "BlendLow", "BlendAverage", "BlendHigh".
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

			int[] x = new int[] { Margin, 6000, 7300, 8600, 9900, Right };
			string[] head = new string[] { "Strategy", "Allocation", "Periods", "Lowest", "Average", "Highest" };
			c.Rect(Margin - 60, y - 40, Right - Margin + 120, 300, Color.Gainsboro, true);
			for (int k = 0; k < head.Length; k++) {
				c.Text(x[k], y, head[k], FontName, 8.5f, true, k == 0 ? StringAlignment.Near : StringAlignment.Far);
			}
			y += 320;
			int count = data_out.TestArray("Result") ? data_out.SizeArray("Result") : 0;
			int years = 0;
			for (int i = 0; i < count; i++) {
				Packet r = data_out.GetPacket("Result", i);
				string name = r.GetString("Name").Length > 0 ? r.GetString("Name") : r.GetString("Tag");
				years = Math.Max(years, r.GetInt32("Years"));
				y = Row(c, x, y, name, Percent(r.GetDecimal("Percent")), r.GetInt32("Periods").ToString(),
					r.GetDecimal("Low"), r.GetDecimal("Average"), r.GetDecimal("High"), false);
			}
			if (data_out.TestValue("BlendAverage")) {
				c.Line(Margin, y, Right, y, 10, Color.Gray);
				y = Row(c, x, y + 60, "Allocation as a whole", "100%", string.Empty,
					data_out.GetDecimal("BlendLow"), data_out.GetDecimal("BlendAverage"), data_out.GetDecimal("BlendHigh"), true);
			}
			c.Line(Margin, y, Right, y, 15, Color.Black);
			y += 200;
			string period = years > 0 ? years + "-year" : "rolling";
			c.TextBlock(Margin, y, Right - Margin, "Each row shows the lowest, average and highest annual return of the strategy over every "
				+ period + " period of the index history, credited with the strategy's current cap, participation and spread. "
				+ "Past index performance does not predict future credits; these figures are not guaranteed.", FontName, 8f, false);
		}

		private static int Field(Canvas c, int y, string label, string value)
		{
			c.Text(Margin + 120, y, label, FontName, 9f, true, StringAlignment.Near);
			c.Text(Margin + 2800, y, value, FontName, 9f, false, StringAlignment.Near);
			return y + 260;
		}

		private static int Row(Canvas c, int[] x, int y, string name, string alloc, string periods, decimal low, decimal average, decimal high, bool bold)
		{
			string[] cell = new string[] { name, alloc, periods, Percent(low), Percent(average), Percent(high) };
			for (int k = 0; k < cell.Length; k++) {
				c.Text(x[k], y, cell[k], FontName, 8.5f, bold, k == 0 ? StringAlignment.Near : StringAlignment.Far);
			}
			return y + 260;
		}

		private static string Percent(decimal value)
		{
			return value.ToString("0.00") + "%";
		}
	}
}

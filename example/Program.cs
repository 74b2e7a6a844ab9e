using System;
using System.Collections;
using System.Windows.Forms;
using Library;

namespace FormEIAHost
{
	/// <summary>
	/// The host's part: starts the FormEIA plug-in through DoForm and prints the case it returns.
	/// </summary>
	static class Program
	{
		[STAThread]
		static int Main(string[] args)
		{
			Application.EnableVisualStyles();
			ProdFormMode mode = ProdFormMode.Full;
			if (args.Length > 0) {
				mode = (ProdFormMode)Enum.Parse(typeof(ProdFormMode), args[0], true);
			}
			Packet product = new Packet();
			Packet describe = new Packet();
			Packet person = new Packet();
			Packet data_in = new Packet();
			Packet data_out = new Packet();
			Packet optprint = new Packet();
			// The host's case, which only Compact uses: it has no person pages, so the agent and
			// the client come from here.
			product["ProductIndex"] = "EIA7";
			person["AgentName"] = "Sam Agent";
			person["ClientName"] = "Ann Lee";
			person["ClientAge"] = 60;
			person["ClientStateCode"] = "MA";
			data_in["Premium"] = 100000m;
			data_in["PercDeclared"] = 100m;
			Canvas canvas = new Canvas();
			ArrayList graphs = new ArrayList();

			FormEIA.FormEIA form = new FormEIA.FormEIA();
			form.DoAction = delegate(string action) {
				switch (action) {
				case "GetFontSize": return 2;
				case "GetUpdateLast": return -1L;
				default: return null;
				}
			};
			using (Form parent = new Form()) {
				DialogResult result = form.DoForm(parent, mode, product, describe, person,
					data_in, data_out, optprint, canvas, graphs, null, null, null);
				Console.WriteLine("Result: " + result);
				if (result == DialogResult.OK) {
					Console.WriteLine("Product: " + product.GetString("ProductName"));
					Console.WriteLine("Client: " + person.GetString("ClientName"));
					Console.WriteLine("Premium: " + data_in.GetString("TextPremium"));
					Console.WriteLine("Summary: " + data_in.GetString("TextDescription"));
					Console.WriteLine("Description: " + describe.GetString("Description"));
				}
				return result == DialogResult.OK ? 0 : 1;
			}
		}
	}
}

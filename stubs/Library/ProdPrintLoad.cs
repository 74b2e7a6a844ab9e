// Replacement of the Library ProdPrintLoad: runs a print engine DLL; Service is a stand-in (no web service here).
using System;
using System.Windows.Forms;

namespace Library
{
	public static class ProdPrintLoad
	{
		public static void Invoke(string rpath, string obj_name, ProdProfile profile, Packet data_person, Packet data_in, Packet data_out, Packet data_optprint, Canvas the_canvas)
		{
			EngineLoad.Create<IProdPrint>(rpath, obj_name).Invoke(profile, data_person, data_in, data_out, data_optprint, the_canvas);
		}
		public static void Service(Form the_parent, ProxySetup proxy_setup, string service_url, int service_timeout, string service_gate, string service_key, string prod_index, string image_type, Packet data_person, Packet data_in, Packet data_out, Packet data_optprint, Canvas the_canvas) {
			throw new NotSupportedException("Running engines through the web service is not supported.");
		}
	}
}

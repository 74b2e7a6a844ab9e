// Replacement of the Library ProdGraphLoad: runs a graph engine DLL; Service is a stand-in (no web service here).
using System;
using System.Windows.Forms;

namespace Library
{
	public static class ProdGraphLoad
	{
		public static void Invoke(string rpath, string obj_name, ProdProfile profile, Packet data_person, Packet data_in, Packet data_out, Packet data_optgraph, Graph the_graph)
		{
			EngineLoad.Create<IProdGraph>(rpath, obj_name).Invoke(profile, data_person, data_in, data_out, data_optgraph, the_graph);
		}
		public static void Service(Form the_parent, ProxySetup proxy_setup, string service_url, int service_timeout, string service_gate, string service_key, string prod_index, Packet data_person, Packet data_in, Packet data_out, Packet data_optgraph, Graph the_graph) {
			throw new NotSupportedException("Running engines through the web service is not supported.");
		}
	}
}

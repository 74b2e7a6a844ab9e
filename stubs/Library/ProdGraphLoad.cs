// Replacement of the maker's Library.ProdGraphLoad: runs the graph engine named by the profile's ObjGraph.
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace Library
{
	public static class ProdGraphLoad
	{
		public static void Invoke(string rpath, string obj_name, ProdProfile profile, Packet data_person, Packet data_in, Packet data_out, Packet data_optgraph, Graph the_graph)
		{
			EngineLoad.Create<IProdGraph>(rpath, obj_name).Invoke(profile, data_person, data_in, data_out, data_optgraph, the_graph);
		}
		public static void Service(Form the_parent, ProxySetup proxy_setup, string service_url, int service_timeout, string service_gate, string service_key, string prod_index, Packet data_person, Packet data_in, Packet data_out, Packet data_optgraph, Graph the_graph)
		{
			// Stand-in: there is no graph service here (the service modes are never set).
			throw new NotSupportedException("no graph service");
		}
	}
}

using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace Library
{
	/// <summary>Base class of every product plug-in form.</summary>
	public class ProdForm : Form
	{
		public Packet Info { get { throw new NotImplementedException(); } }
		public string VNum { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
		public string Comment { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }    // used: set
		public string RPath { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
		public ProdFormDoAction DoAction;                                    // invoked by FormEIA, so not an event

		public virtual DialogResult DoForm(Form the_parent, ProdFormMode the_mode, Packet data_product, Packet data_describe, Packet data_person, Packet data_in, Packet data_out, Packet data_optprint, Canvas my_canvas, ArrayList my_graphs, InitFile init_parent, ProxySetup proxy_setup, StateList the_states) { throw new NotImplementedException(); }
	}
}

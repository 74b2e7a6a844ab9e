// Replacement of the maker's Library.ProdForm: the base class of a product plug-in form.
using System.Collections;
using System.Windows.Forms;

namespace Library
{
	/// <summary>Base class of every product plug-in form. A host creates the form and calls DoForm.</summary>
	public class ProdForm : Form
	{
		private Packet info = new Packet();

		/// <summary>What the product tells its host (names, service, update and resource details).</summary>
		public Packet Info { get { return info; } }
		/// <summary>Version text of the plug-in.</summary>
		public string VNum { get; set; }
		/// <summary>Description of the plug-in.</summary>
		public string Comment { get; set; }
		/// <summary>Folder of the plug-in and its resources, with a trailing separator.</summary>
		public string RPath { get; set; }
		/// <summary>The host's callback; null when the host gives none.</summary>
		public ProdFormDoAction DoAction;

		/// <summary>Runs the form for the host; a product form overrides it. The base form is shown as it is.</summary>
		public virtual DialogResult DoForm(Form the_parent, ProdFormMode the_mode, Packet data_product, Packet data_describe, Packet data_person, Packet data_in, Packet data_out, Packet data_optprint, Canvas my_canvas, ArrayList my_graphs, InitFile init_parent, ProxySetup proxy_setup, StateList the_states)
		{
			return ShowDialog(the_parent);
		}
	}
}

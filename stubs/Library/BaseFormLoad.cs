// Stand-in for the maker's Library.BaseFormLoad, which loads and shows a solution form from RPath.
// The form's solution picker is hidden on every path, so no solution form ships: it shows nothing.
using System.Collections;
using System.Windows.Forms;

namespace Library
{
	public static class BaseFormLoad
	{
		/// <summary>No solution form ships: nothing is chosen.</summary>
		public static DialogResult Invoke(string rpath, string form_name, Form the_parent, BaseFormMode mode, Packet initi, Packet parms, Packet pargs, Packet pdata, Packet pfile, Canvas graph, ArrayList note, InitFile init, ProxySetup proxy_setup, StateList the_states)
		{
			return DialogResult.Cancel;
		}
	}
}

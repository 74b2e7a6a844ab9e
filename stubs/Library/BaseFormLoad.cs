using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace Library
{
	public static class BaseFormLoad
	{
		public static DialogResult Invoke(string rpath, string form_name, Form the_parent, BaseFormMode mode, Packet initi, Packet parms, Packet pargs, Packet pdata, Packet pfile, Canvas graph, ArrayList note, InitFile init, ProxySetup proxy_setup, StateList the_states) { throw new NotImplementedException(); }
	}
}

using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace Library
{
	public static class AppUpdate
	{
		public static void Invoke(Form the_parent, XmlElement lang, ProxySetup proxy_setup, string service_url, int service_timeout, string service_gate, string service_key, string update_build, string rpath) { throw new NotImplementedException(); }
		public static long LastGet(string service_gate, string update_build) { throw new NotImplementedException(); }
		public static void LastSet(string service_gate, string update_build, long update_last) { throw new NotImplementedException(); }
		public static DialogResult UpdateAsk(Form the_parent, XmlElement lang, float font_factor, ProxySetup proxy_setup, bool is_auto) { throw new NotImplementedException(); }
		public static UpdateAction UpdateTest(string update_delay, long update_last, out string update_next) { throw new NotImplementedException(); }
	}
}

// Replacement of the Library LangManager: sets control texts from a language element whose child
// elements are named after the controls (<Lang><PushOK>OK</PushOK></Lang>). A null or empty element
// changes nothing.
using System.Windows.Forms;
using System.Xml;

namespace Library
{
	public static class LangManager
	{
		public static void PullControl(XmlElement lang, Control control) {
			if (lang == null || control == null || !lang.HasChildNodes) {return;}
			XmlElement e = control.Name.Length > 0 ? lang[control.Name] : null;
			if (e != null) {control.Text = e.InnerText;}
			foreach (Control c in control.Controls) {PullControl(lang, c);}
		}
	}
}

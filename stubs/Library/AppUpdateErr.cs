// Replacement of the maker's Library.AppUpdateErr: the dialog that tells why an update failed.
using System.Windows.Forms;

namespace Library
{
	public class AppUpdateErr : Form
	{
		public AppUpdateErr() { }

		public void Message(Form the_parent, string message)
		{
			SmallDialog.Frame(this, "Update", 1f, 360, 130);
			Controls.Add(SmallDialog.Label("The update did not complete.\n\n" + message, DockStyle.Fill));
			SmallDialog.Buttons(this, SmallDialog.Button("OK", DialogResult.OK));
			ShowDialog(the_parent);
		}
	}
}

// Replacement of the maker's Library.Validation: an input error naming the control to blame.
using System;
using System.Windows.Forms;

namespace Library
{
	/// <summary>An input error: the message, the control to focus and the tab page that holds it.</summary>
	public class Validation : Exception
	{
		private Control control;

		public Validation(string message, Control form_control) : base( message )
		{
			control = form_control;
		}

		public Control FormControl { get { return control; } }

		/// <summary>The tab page that holds the control, or null when none does.</summary>
		public TabPage FormTab {
			get {
				for ( Control c = control; c != null; c = c.Parent ) {
					if ( c is TabPage ) {
						return (TabPage)c;
						}
					}
				return null;
				}
			}
	}
}

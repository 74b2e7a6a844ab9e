// Replacement of the maker's Library.Sizer: scales a form's fonts and minimum size.
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace Library
{
	/// <summary>
	/// Keeps the designed fonts of a form (the form's and those a control sets itself) and its
	/// minimum size, and scales them by a font factor. The layout follows the fonts through the
	/// form's automatic scaling (AutoScaleMode.Font).
	/// </summary>
	public class Sizer
	{
		private Form form;
		private Size min_size;
		private ArrayList controls = new ArrayList();
		private ArrayList fonts = new ArrayList();

		public Sizer(Form form)
		{
			this.form = form;
			min_size = form.MinimumSize;
			Keep( form );
		}

		private void Keep(Control control)
		{
			if ( control.Parent == null || !control.Font.Equals( control.Parent.Font ) ) {
				controls.Add( control );
				fonts.Add( control.Font );
				}
			foreach ( Control child in control.Controls ) {
				Keep( child );
				}
		}

		/// <summary>Sets every kept font to its designed size times the factor.</summary>
		public void Update(float font_factor)
		{
			form.SuspendLayout();
			for ( int i = 0; i < controls.Count; i++ ) {
				Font f = (Font)fonts[i];
				((Control)controls[i]).Font = new Font( f.FontFamily, f.Size * font_factor, f.Style, f.Unit );
				}
			form.ResumeLayout( true );
		}

		/// <summary>Sets the form's minimum size to the designed one times the factor, within the screen.</summary>
		public void FormMin(float font_factor)
		{
			Rectangle area = Screen.FromControl( form ).WorkingArea;
			form.MinimumSize = new Size( Math.Min( area.Width, (int)(min_size.Width * font_factor) ), Math.Min( area.Height, (int)(min_size.Height * font_factor) ) );
		}
	}
}

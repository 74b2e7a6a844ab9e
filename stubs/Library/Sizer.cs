// Replacement of the maker's Library.Sizer: scales a form's fonts, layout and minimum size.
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace Library
{
	/// <summary>
	/// Keeps the designed layout of a form: the fonts (the form's and those a control sets itself),
	/// each control's bounds within its parent, and the form's minimum size. Update scales them by a
	/// font factor, from the design each time, so a page out of its tab control while the size
	/// changed is right again the next time Update runs.
	/// </summary>
	public class Sizer
	{
		private Form form;
		private Size min_size;
		private ArrayList fonts = new ArrayList();			// Control, designed Font
		private ArrayList bounds = new ArrayList();			// Control, designed bounds, parent's designed client size

		public Sizer(Form form)
		{
			this.form = form;
			min_size = form.MinimumSize;
			Keep( form );
		}

		private void Keep(Control control)
		{
			if ( control.Parent == null || !control.Font.Equals( control.Parent.Font ) ) {
				fonts.Add( new object[] { control, control.Font } );
				}
			if ( control.Parent != null && !(control is TabPage) ) {
				bounds.Add( new object[] { control, control.Bounds, control.Parent.ClientSize } );
				}
			foreach ( Control child in control.Controls ) {
				Keep( child );
				}
			// Pages are kept with their tab control, so a page removed later is still scaled.
			if ( control is TabControl ) {
				foreach ( TabPage page in ((TabControl)control).TabPages ) {
					if ( !control.Controls.Contains( page ) ) {
						Keep( page );
						}
					}
				}
		}

		/// <summary>Sets the fonts and the layout to the design times the factor.</summary>
		public void Update(float font_factor)
		{
			form.SuspendLayout();
			foreach ( object[] item in fonts ) {
				Font f = (Font)item[1];
				((Control)item[0]).Font = new Font( f.FontFamily, f.Size * font_factor, f.Style, f.Unit );
				}
			// Parents come before their children, so each control is placed in its parent's new size.
			foreach ( object[] item in bounds ) {
				Control c = (Control)item[0];
				Rectangle r = (Rectangle)item[1];
				Size p = (Size)item[2];
				Size now = (c.Parent == null) ? p : c.Parent.ClientSize;
				int x = Scale( r.X, r.Width, p.Width, now.Width, font_factor, (c.Anchor & AnchorStyles.Left) != 0, (c.Anchor & AnchorStyles.Right) != 0, out int w );
				int y = Scale( r.Y, r.Height, p.Height, now.Height, font_factor, (c.Anchor & AnchorStyles.Top) != 0, (c.Anchor & AnchorStyles.Bottom) != 0, out int h );
				switch ( c.Dock ) {
				case DockStyle.None:
					c.Bounds = new Rectangle( x, y, w, h );
					break;
				case DockStyle.Top: case DockStyle.Bottom:
					c.Height = h;
					break;
				case DockStyle.Left: case DockStyle.Right:
					c.Width = w;
					break;
				}
				}
			form.ResumeLayout( true );
		}

		/// <summary>The scaled start and length on one axis: the distances to the anchored edges are
		/// scaled, and a control anchored to both edges takes the rest.</summary>
		private static int Scale(int start, int length, int parent, int parent_now, float factor, bool near, bool far, out int new_length)
		{
			int gap = parent - start - length;
			new_length = (int)Math.Round( length * factor );
			if ( far && near ) {
				new_length = Math.Max( 0, parent_now - (int)Math.Round( start * factor ) - (int)Math.Round( gap * factor ) );
				}
			if ( far && !near ) {
				return parent_now - (int)Math.Round( gap * factor ) - new_length;
				}
			return (int)Math.Round( start * factor );
		}

		/// <summary>Sets the form's minimum size to the designed one times the factor, within the screen.</summary>
		public void FormMin(float font_factor)
		{
			Rectangle area = Screen.FromControl( form ).WorkingArea;
			form.MinimumSize = new Size( Math.Min( area.Width, (int)(min_size.Width * font_factor) ), Math.Min( area.Height, (int)(min_size.Height * font_factor) ) );
		}
	}
}

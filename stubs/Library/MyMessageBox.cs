// Replacement of the maker's Library.MyMessageBox: a message box drawn at the form's font size.
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace Library
{
	/// <summary>A modal message box, as MessageBox.Show, with its font scaled by the font factor and its
	/// texts localised by the language element, when there is one.</summary>
	public static class MyMessageBox
	{
		public static DialogResult Show(Form owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, float font_factor, XmlElement lang)
		{
			DialogResult[] results;
			string[] names;
			switch ( buttons ) {
			case MessageBoxButtons.OKCancel:
				results = new DialogResult[] { DialogResult.OK, DialogResult.Cancel };
				names = new string[] { "OK", "Cancel" };
				break;
			case MessageBoxButtons.AbortRetryIgnore:
				results = new DialogResult[] { DialogResult.Abort, DialogResult.Retry, DialogResult.Ignore };
				names = new string[] { "&Abort", "&Retry", "&Ignore" };
				break;
			case MessageBoxButtons.YesNoCancel:
				results = new DialogResult[] { DialogResult.Yes, DialogResult.No, DialogResult.Cancel };
				names = new string[] { "&Yes", "&No", "Cancel" };
				break;
			case MessageBoxButtons.YesNo:
				results = new DialogResult[] { DialogResult.Yes, DialogResult.No };
				names = new string[] { "&Yes", "&No" };
				break;
			case MessageBoxButtons.RetryCancel:
				results = new DialogResult[] { DialogResult.Retry, DialogResult.Cancel };
				names = new string[] { "&Retry", "Cancel" };
				break;
			default:
				results = new DialogResult[] { DialogResult.OK };
				names = new string[] { "OK" };
				break;
			}

			Icon image = null;
			switch ( icon ) {
			case MessageBoxIcon.Error: image = SystemIcons.Error; break;
			case MessageBoxIcon.Warning: image = SystemIcons.Warning; break;
			case MessageBoxIcon.Information: image = SystemIcons.Information; break;
			case MessageBoxIcon.Question: image = SystemIcons.Question; break;
			}

			using ( Form box = new Form() ) {
				box.Text = caption;
				box.Font = new Font( SystemFonts.MessageBoxFont.FontFamily, SystemFonts.MessageBoxFont.Size * font_factor );
				box.FormBorderStyle = FormBorderStyle.FixedDialog;
				box.MinimizeBox = false;
				box.MaximizeBox = false;
				box.ShowInTaskbar = false;
				box.StartPosition = (owner != null && owner.Visible) ? FormStartPosition.CenterParent : FormStartPosition.CenterScreen;

				int pad = (int)(12 * font_factor);
				int left = pad;
				if ( image != null ) {
					PictureBox pic = new PictureBox();
					pic.Image = image.ToBitmap();
					pic.SizeMode = PictureBoxSizeMode.AutoSize;
					pic.Location = new Point( pad, pad );
					box.Controls.Add( pic );
					left = pic.Right + pad;
					}
				Label label = new Label();
				label.Text = text;
				label.AutoSize = false;
				label.Location = new Point( left, pad );
				box.Controls.Add( label );
				// Sized from the text wrapped at the box's width (a Label's PreferredSize keeps one line's height under Mono).
				Size text_size = TextRenderer.MeasureText( text, box.Font, new Size( (int)(400 * font_factor), 0 ), TextFormatFlags.WordBreak );
				label.Size = text_size;

				Size button_size = new Size( (int)(75 * font_factor), (int)(25 * font_factor) );
				int row = Math.Max( label.Top + text_size.Height, image != null ? pad + 32 : 0 ) + pad;
				int width = Math.Max( left + text_size.Width + pad, names.Length * (button_size.Width + pad) + pad );
				int x = width - names.Length * (button_size.Width + pad);
				for ( int i = 0; i < names.Length; i++ ) {
					Button push = new Button();
					push.Text = names[i];
					push.DialogResult = results[i];
					push.Size = button_size;
					push.Location = new Point( x + i * (button_size.Width + pad), row );
					box.Controls.Add( push );
					if ( i == 0 ) {
						box.AcceptButton = push;
						}
					if ( results[i] == DialogResult.Cancel || names.Length == 1 ) {
						box.CancelButton = push;
						}
					}
				box.ClientSize = new Size( width, row + button_size.Height + pad );
				if ( lang != null ) {
					LangManager.PullControl( lang, box );
					}
				return box.ShowDialog( owner );
				}
		}
	}
}

// Replacement of the maker's Library.CtrlDate: a date picker that can be blank and can be muted.
using System;
using System.Windows.Forms;

namespace Library
{
	/// <summary>
	/// A DateTimePicker that can show no date. With AllowNull, NullValue blanks it (no date chosen);
	/// choosing a date clears NullValue, and Delete or Backspace sets it again. Mute blanks it too and
	/// keeps ValueChanged from firing while set.
	/// </summary>
	public class CtrlDate : DateTimePicker
	{
		private bool allow_null;
		private bool null_value;
		private bool mute;

		public bool AllowNull {
			get { return allow_null; }
			set { allow_null = value; Resolve(); }
			}

		/// <summary>True when the picker holds no date.</summary>
		public bool NullValue {
			get { return allow_null && null_value; }
			set { null_value = value; Resolve(); }
			}

		public bool Mute {
			get { return mute; }
			set { mute = value; Resolve(); }
			}

		private void Resolve()
		{
			if ( mute || (allow_null && null_value) ) {
				CustomFormat = "' '";
				Format = DateTimePickerFormat.Custom;
				}
			else {
				Format = DateTimePickerFormat.Short;
				}
		}

		private void Chosen()
		{
			if ( allow_null && null_value ) {
				null_value = false;
				Resolve();
				}
		}

		protected override void OnValueChanged(EventArgs e)
		{
			if ( mute ) {
				return;
				}
			Chosen();
			base.OnValueChanged( e );
		}

		protected override void OnCloseUp(EventArgs e)
		{
			Chosen();
			base.OnCloseUp( e );
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			if ( allow_null && !mute && (e.KeyCode == Keys.Delete || e.KeyCode == Keys.Back) ) {
				NullValue = true;
				e.Handled = true;
				return;
				}
			Chosen();
			base.OnKeyDown( e );
		}
	}
}

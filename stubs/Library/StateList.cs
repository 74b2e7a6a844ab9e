// Replacement of the maker's Library.StateList: the states offered in the state combo boxes.
using System;
using System.Collections;
using System.Windows.Forms;

namespace Library
{
	/// <summary>
	/// The list of states, in the order the combo boxes show them, and the default state.
	/// Override reads a settings text: "StateCodes" lists the codes in order, separated by commas,
	/// and "State.&lt;code&gt;" gives each name (State.MA=Massachusetts).
	/// </summary>
	public class StateList
	{
		private ArrayList items = new ArrayList();
		private string default_code = string.Empty;

		public StateList() { }

		/// <summary>The default state code. A code not in the list is added (named by its code), so
		/// that a list that failed to load still offers the default state.</summary>
		public string Default {
			get { return default_code; }
			set {
				default_code = (value == null) ? string.Empty : value.Trim();
				if ( default_code.Length > 0 && Find( default_code ) == null ) {
					items.Add( new StateItem( default_code, default_code ) );
					}
				}
			}

		/// <summary>Loads the states named in the settings, replacing those of the same code.</summary>
		public void Override(InitFile init)
		{
			foreach ( string s in init.GetString( "StateCodes" ).Split( ',' ) ) {
				string code = s.Trim();
				if ( code.Length == 0 ) {
					continue;
					}
				string name = init.GetString( "State." + code ).Trim();
				if ( name.Length == 0 ) {
					name = code;
					}
				StateItem old = Find( code );
				if ( old == null ) {
					items.Add( new StateItem( code, name ) );
					}
				else {
					items[items.IndexOf( old )] = new StateItem( code, name );
					}
				}
		}

		/// <summary>Fills the combo with the states, in the same order every time, and selects the
		/// default state.</summary>
		public void DropFill(ComboBox drop)
		{
			drop.BeginUpdate();
			drop.Items.Clear();
			foreach ( StateItem item in items ) {
				drop.Items.Add( item );
				}
			drop.EndUpdate();
			drop.SelectedItem = Find( default_code );
		}

		private StateItem Find(string code)
		{
			foreach ( StateItem item in items ) {
				if ( String.Compare( item.StateCode, code, true ) == 0 ) {
					return item;
					}
				}
			return null;
		}
	}
}

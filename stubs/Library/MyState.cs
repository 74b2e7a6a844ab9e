// Replacement of the maker's Library.MyState: the proposal state of the case.
using System;
using System.Windows.Forms;

namespace Library
{
	/// <summary>The current proposal state, and the lookup of states in the combo boxes.</summary>
	public class MyState
	{
		private string code = string.Empty;
		private string name = string.Empty;

		public MyState() { }

		/// <summary>The state used when a code is not in a list.</summary>
		public string Default { get; set; }
		public string StateCode { get { return code; } }
		public string StateName { get { return name; } }

		/// <summary>Makes the item the current state; true when the state changed. No item changes nothing.</summary>
		public bool Changed(StateItem state)
		{
			if ( state == null || String.Compare( state.StateCode, code, true ) == 0 ) {
				return false;
				}
			code = state.StateCode;
			name = state.StateName;
			return true;
		}

		/// <summary>The item of the combo with that code, else that of the default state, else null.</summary>
		public StateItem GetStateItem(ComboBox drop, string state_code)
		{
			int i = GetStateIndex( drop, state_code );
			if ( i < 0 ) {
				return null;
				}
			return (StateItem)drop.Items[i];
		}

		/// <summary>The index in the combo of that code, else of the default state, else -1.</summary>
		public int GetStateIndex(ComboBox drop, string state_code)
		{
			int i = IndexOf( drop, state_code );
			if ( i < 0 ) {
				i = IndexOf( drop, Default );
				}
			return i;
		}

		private static int IndexOf(ComboBox drop, string state_code)
		{
			if ( state_code == null ) {
				return -1;
				}
			for ( int i = 0; i < drop.Items.Count; i++ ) {
				StateItem item = drop.Items[i] as StateItem;
				if ( item != null && String.Compare( item.StateCode, state_code.Trim(), true ) == 0 ) {
					return i;
					}
				}
			return -1;
		}
	}
}

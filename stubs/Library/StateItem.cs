// Replacement of the maker's Library.StateItem: one state in a state combo box.
namespace Library
{
	/// <summary>A state as an item of a combo box; it shows the state name.</summary>
	public class StateItem
	{
		private string code;
		private string name;

		public StateItem(string state_code, string state_name)
		{
			code = state_code;
			name = state_name;
		}

		public string StateCode { get { return code; } }
		public string StateName { get { return name; } }

		public override string ToString()
		{
			return name;
		}
	}
}

// Replacement of the Library ProfileItem: a combo-box item showing a name and carrying a payload.
namespace Library
{
	public class ProfileItem
	{
		public ProfileItem(string item_name, object item_data) { ItemName = item_name; ItemData = item_data; }
		public string ItemName { get; private set; }
		public object ItemData { get; private set; }
		public override string ToString() { return ItemName; }
	}
}

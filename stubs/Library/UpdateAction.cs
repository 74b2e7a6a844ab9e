// Replacement of the maker's Library.UpdateAction: what AppUpdate.UpdateTest decides.
namespace Library
{
	public enum UpdateAction { Not, Wait, Now }
}

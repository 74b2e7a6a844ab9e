// Replacement of the maker's Library.ProdFormMode: how a host runs a product form.
namespace Library
{
	/// <summary>
	/// DoForm sets up three modes: Full, Demo and Compact. The other names the form reads stand for
	/// those three: New and LibraryHome are Full; Fast, Edit and LibraryStrand are Demo;
	/// Remote is Compact.
	/// </summary>
	public enum ProdFormMode
	{
		Full,
		Demo,
		Compact,
		New = Full,
		LibraryHome = Full,
		Fast = Demo,
		Edit = Demo,
		LibraryStrand = Demo,
		Remote = Compact
	}
}

// Replacement of the maker's Library type of ProdForm.DoAction (name chosen here): the host's callback.
namespace Library
{
	/// <summary>A request to the host ("GetFontSize", "GetUpdateLast", "Exit", "InternetUpdate"); the
	/// host returns its answer, or null.</summary>
	public delegate object ProdFormDoAction(string action);
}

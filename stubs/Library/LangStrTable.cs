// Replacement of the Library LangStrTable: the string table a form fills with its own texts.
namespace Library
{
	public class LangStrTable : StringTable
	{
		public LangStrTable() { }
	}
}

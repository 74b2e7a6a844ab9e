// Replacement of the Library WorkPathType: kinds of work folder.
namespace Library
{
	public enum WorkPathType { Regional }
}

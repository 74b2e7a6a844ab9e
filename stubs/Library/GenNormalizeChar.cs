// Replacement of the Library GenNormalizeChar: character classes of GenNormalize.Filter.
namespace Library
{
	public enum GenNormalizeChar { Alpha, Class01 }
}

// Replacement of the Library GenNormalize: keeps one class of characters of a text.
using System.Text;

namespace Library
{
	public static class GenNormalize
	{
		// Alpha: letters only. Class01: letters and digits, upper-cased (agency numbers).
		public static string Filter(string text, GenNormalizeChar char_class) {
			StringBuilder sb = new StringBuilder();
			foreach (char c in text ?? string.Empty) {
				if (char_class == GenNormalizeChar.Alpha) {
					if (char.IsLetter(c)) {sb.Append(c);}
				} else if (char.IsLetterOrDigit(c)) {
					sb.Append(char.ToUpperInvariant(c));
				}
			}
			return sb.ToString();
		}
	}
}

// Replacement of the Library PersonName: full names from their parts, empty parts skipped.

namespace Library
{
	public static class PersonName
	{
		// "First Middle Last"
		public static string NameFull(string first, string middle, string last) { return Join(" ", Join(" ", first, middle), last); }
		// "Last, First Middle"
		public static string NameFullReverse(string first, string middle, string last) { return Join(", ", last, Join(" ", first, middle)); }
		static string Join(string sep, string a, string b) {
			a = (a ?? string.Empty).Trim();
			b = (b ?? string.Empty).Trim();
			return a.Length == 0 ? b : b.Length == 0 ? a : a + sep + b;
		}
	}
}

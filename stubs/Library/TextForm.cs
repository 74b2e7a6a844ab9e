// Replacement of the Library TextForm: numbers typed in or shown in text boxes and grid cells.
// Percents are in percent units both ways: SetPercent(5.5m, 2) gives "5.50%", GetDecimal("5.50%") gives 5.5.
using System;
using System.Globalization;

namespace Library
{
	public static class TextForm
	{
		static readonly CultureInfo inv = CultureInfo.InvariantCulture;

		// "$1,234.50", "5.5%", "(100)" and plain numbers; text that is no number gives 0.
		public static decimal GetDecimal(string text) {
			if (text == null) {return 0m;}
			string s = text.Replace("$", string.Empty).Replace("%", string.Empty).Replace(" ", string.Empty);
			decimal d;
			return decimal.TryParse(s, NumberStyles.Any, inv, out d) ? d : 0m;
		}
		public static int GetInt32(string text) {
			decimal d = decimal.Truncate(GetDecimal(text));
			return d > int.MaxValue ? int.MaxValue : d < int.MinValue ? int.MinValue : (int)d;
		}
		public static string SetInteger(int value) { return value.ToString(inv); }
		public static string SetDollar(decimal value, int decimals) {
			decimal r = Math.Round(value, decimals, MidpointRounding.AwayFromZero);
			return (r < 0 ? "-$" : "$") + Math.Abs(r).ToString("N" + decimals, inv);
		}
		public static string SetPercent(decimal value, int decimals) { return value.ToString("N" + decimals, inv) + "%"; }
		public static string SetReal(decimal value, int decimals) { return value.ToString("N" + decimals, inv); }
	}
}

// Replacement for the maker's Library.MyUrlEscape: escaping of values put into a URL.
using System;

namespace Library
{
	public static class MyUrlEscape
	{
		/// <summary>The text escaped for use inside a URL (RFC 3986: all but unreserved characters).</summary>
		public static string Out(string text)
		{
			return Uri.EscapeDataString(text ?? String.Empty);
		}
	}
}

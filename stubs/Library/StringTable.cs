// Replacement of the Library StringTable: texts by key; a key never set gives the key itself, so a
// missing text shows which one is missing.
using System.Collections.Generic;

namespace Library
{
	public class StringTable
	{
		Dictionary<string, string> texts = new Dictionary<string, string>();
		public string this[string key] {
			get { string v; return texts.TryGetValue(key, out v) ? v : key; }
			set { texts[key] = value; }
		}
	}
}

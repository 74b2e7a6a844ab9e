// Replacement for the maker's Library.TextFile: writing a whole text file.
using System.IO;
using System.Text;

namespace Library
{
	public static class TextFile
	{
		/// <summary>Writes text to file_name (UTF-8, no byte order mark), replacing the file.</summary>
		public static void Write(string file_name, string text)
		{
			File.WriteAllText(file_name, text, new UTF8Encoding(false));
		}
	}
}

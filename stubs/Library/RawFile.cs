// Replacement of the Library RawFile: whole-file byte input and output.
using System.IO;

namespace Library
{
	public static class RawFile
	{
		public static void Write(string file_name, byte[] data) { File.WriteAllBytes(file_name, data); }
		public static byte[] Read(string file_name) { return File.ReadAllBytes(file_name); }
	}
}

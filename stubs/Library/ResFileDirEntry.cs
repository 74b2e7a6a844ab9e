// Replacement of the Library ResFileDirEntry: one entry of a .NETRes archive.
namespace Library
{
	public class ResFileDirEntry
	{
		internal ResFileDirEntry(string name) { Name = name; }
		public string Name { get; private set; }
	}
}

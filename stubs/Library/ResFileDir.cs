// Replacement of the Library ResFileDir: the entry list of a .NETRes archive.
namespace Library
{
	public class ResFileDir
	{
		internal ResFileDir(ResFileDirEntry[] list) { Directory = list; }
		public ResFileDirEntry[] Directory { get; private set; }
	}
}

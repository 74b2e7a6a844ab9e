// Replacement of the Library ResFile: lists the entries of a .NETRes archive (a zip file).
using System;
using System.IO;
using System.IO.Compression;

namespace Library
{
	public class ResFile
	{
		public ResFile() { }
		public ResFileDir GetDir(string file_name) {
			using (ZipArchive zip = new ZipArchive(File.OpenRead(FindFile(file_name)), ZipArchiveMode.Read)) {
				ResFileDirEntry[] list = new ResFileDirEntry[zip.Entries.Count];
				for (int i = 0; i < list.Length; i++) {list[i] = new ResFileDirEntry(zip.Entries[i].FullName);}
				// In name order: the archive holds its files in the order the build's folder listed them.
				Array.Sort(list, (a, b) => string.Compare(a.Name, b.Name, StringComparison.OrdinalIgnoreCase));
				return new ResFileDir(list);
			}
		}
		// The file as named, or else the file in its folder whose name matches without regard to case.
		internal static string FindFile(string file_name) {
			if (File.Exists(file_name)) {return file_name;}
			string dir = Path.GetDirectoryName(file_name);
			if (Directory.Exists(dir)) {
				foreach (string f in Directory.GetFiles(dir)) {
					if (string.Compare(Path.GetFileName(f), Path.GetFileName(file_name), true) == 0) {return f;}
				}
			}
			throw new FileNotFoundException("Resource file not found: " + file_name);
		}
	}
}

// Replacement of the Library ResLoad: reads one entry of a .NETRes archive (a zip file) as text.
// The address is "archivePath|entryName"; names are matched without regard to case.
using System;
using System.IO;
using System.IO.Compression;

namespace Library
{
	public class ResLoad
	{
		public ResLoad() { }
		public string LoadString(string res_path) {
			int k = res_path.LastIndexOf('|');
			if (k < 0) {throw new ArgumentException("No entry named in " + res_path);}
			string entry_name = res_path.Substring(k + 1);
			using (ZipArchive zip = new ZipArchive(File.OpenRead(ResFile.FindFile(res_path.Substring(0, k))), ZipArchiveMode.Read)) {
				foreach (ZipArchiveEntry entry in zip.Entries) {
					if (string.Compare(entry.FullName, entry_name, true) == 0 || string.Compare(entry.Name, entry_name, true) == 0) {
						using (StreamReader reader = new StreamReader(entry.Open())) {return reader.ReadToEnd();}
					}
				}
			}
			throw new FileNotFoundException("No entry " + entry_name + " in " + res_path.Substring(0, k));
		}
	}
}

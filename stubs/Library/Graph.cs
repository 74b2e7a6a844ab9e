// Replacement of the maker's Library.Graph: one graph's name, description and layout, saved as three lines.
// The graph page is taken out by the form and the engine names no graphs, so nothing draws one.
using System.IO;

namespace Library
{
	public class Graph
	{
		private string name = string.Empty, description = string.Empty, layout = string.Empty;

		public Graph() { }
		public string Name { get { return name; } }
		public string Description { get { return description; } }
		public string Layout { get { return layout; } }
		public void FileIn(string file_name)
		{
			string[] line = File.ReadAllLines(file_name);
			name = line.Length > 0 ? line[0] : string.Empty;
			description = line.Length > 1 ? line[1] : string.Empty;
			layout = line.Length > 2 ? line[2] : string.Empty;
		}
		public void FileOut(string file_name)
		{
			File.WriteAllLines(file_name, new string[] { name, description, layout });
		}
	}
}

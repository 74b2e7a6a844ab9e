// Replacement of the maker's Library.CanvasSigTag (as the form and the canvas use it).
using System.Drawing;

namespace Library
{
	public class CanvasSigTag
	{
		public string name;
		public bool certify;
		public float ratio;
		public float baseline;
		public Color color;
		public int page;
	}
}

// Replacement of the maker's Library.CanvasSigCap (as the form and the canvas use it).
using System.Drawing;

namespace Library
{
	public class CanvasSigCap
	{
		public bool signed;
		public Bitmap bitmap;
	}
}

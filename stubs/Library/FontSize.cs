// Replacement of the maker's Library.FontSize: the five font sizes of the View, Size menu.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Library
{
	/// <summary>Font sizes 0 (smallest) to 4 (largest), each a scale factor of the designed fonts.</summary>
	public static class FontSize
	{
		private static readonly float[] factors = new float[] { 1.0f, 1.125f, 1.25f, 1.5f, 1.75f };

		/// <summary>The default size: the largest up to the medium one whose scaled minimum form size
		/// fits the screen's working area.</summary>
		public static int StartUp(Size minimum_size)
		{
			Rectangle area = Screen.PrimaryScreen.WorkingArea;
			for ( int i = 2; i > 0; i-- ) {
				if ( minimum_size.Width * factors[i] <= area.Width && minimum_size.Height * factors[i] <= area.Height ) {
					return i;
					}
				}
			return 0;
		}

		/// <summary>The size brought into 0..4.</summary>
		public static int Validate(int font_size)
		{
			return Math.Max( 0, Math.Min( factors.Length - 1, font_size ) );
		}

		public static float Factor(int font_size)
		{
			return factors[Validate( font_size )];
		}
	}
}

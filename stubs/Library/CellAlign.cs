// Replacement of the Library CellAlign: the alignments of a CtrlLedger cell (0 is left or top).
namespace Library
{
	public static class CellAlign
	{
		public const int Center = 1;
		public const int Right = 2;
	}
}

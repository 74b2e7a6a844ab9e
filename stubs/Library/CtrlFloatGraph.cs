// Replacement of the maker's Library.CtrlFloatGraph: shows the name and description of the graph it holds
// (the graph page is taken out by the form, so it is never on screen).
using System.Drawing;
using System.Windows.Forms;

namespace Library
{
	public class CtrlFloatGraph : UserControl
	{
		private Graph graph;

		public Graph TheGraph { get { return graph; } set { graph = value; Invalidate(); } }

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			if (graph != null) {
				e.Graphics.DrawString(graph.Name + "\n" + graph.Description, Font, Brushes.Black, ClientRectangle);
			}
		}
	}
}

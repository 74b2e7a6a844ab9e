// Replacement of the maker's Library.CtrlPreview: page images shown one under the other in a scrolled
// control; a click on a hot spot that the canvas placed (a signature tag) raises HotSpot with its tag.
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace Library
{
	public class CtrlPreview : UserControl
	{
		private const int Gap = 8;

		private class PreviewSpot
		{
			public int page;
			public RectangleF place;	// fractions of the page's width and height
			public object tag;
		}

		private ArrayList pages = new ArrayList();
		private ArrayList spots = new ArrayList();

		public event HotSpotHappened HotSpot;                   // wired in InitializeComponent

		public CtrlPreview()
		{
			AutoScroll = true;
			DoubleBuffered = true;
			BackColor = Color.Gray;
		}

		/// <summary>Image of a page (0-based); setting one past the end adds a page.</summary>
		public Image this[int page]
		{
			get { return page < pages.Count ? (Image)pages[page] : null; }
			set
			{
				while (pages.Count <= page) pages.Add(null);
				Image old = (Image)pages[page];
				pages[page] = value;
				if (old != null && old != value) old.Dispose();
				Arrange();
			}
		}
		/// <summary>Pixels per inch that fit a page of the width to the control.</summary>
		public int PixelPerInch(decimal page_width_inches)
		{
			if (page_width_inches <= 0) page_width_inches = 8.5m;
			int width = ClientSize.Width - SystemInformation.VerticalScrollBarWidth - 2 * Gap;
			return Math.Max(24, (int)(width / page_width_inches));
		}
		public void Reset()
		{
			foreach (Image image in pages) {
				if (image != null) image.Dispose();
			}
			pages.Clear();
			spots.Clear();
			Arrange();
		}
		/// <summary>A hot spot on a page (0-based); place is in fractions of the page size.</summary>
		internal void AddHotSpot(int page, RectangleF place, object tag)
		{
			PreviewSpot spot = new PreviewSpot();
			spot.page = page;
			spot.place = place;
			spot.tag = tag;
			spots.Add(spot);
		}

		private void Arrange()
		{
			int width = 0, height = Gap;
			foreach (Image image in pages) {
				if (image == null) continue;
				width = Math.Max(width, image.Width);
				height += image.Height + Gap;
			}
			AutoScrollMinSize = new Size(width + 2 * Gap, height);
			Invalidate();
		}

		/// <summary>Where a page sits in client coordinates (centred, after the pages above it).</summary>
		private Rectangle PageBounds(int page)
		{
			int y = Gap + AutoScrollPosition.Y;
			for (int i = 0; i < page; i++) {
				if (pages[i] != null) y += ((Image)pages[i]).Height + Gap;
			}
			Image image = (Image)pages[page];
			int x = Math.Max(Gap, (ClientSize.Width - image.Width) / 2) + AutoScrollPosition.X;
			return new Rectangle(x, y, image.Width, image.Height);
		}

		private PreviewSpot SpotAt(Point point)
		{
			foreach (PreviewSpot spot in spots) {
				if (spot.page >= pages.Count || pages[spot.page] == null) continue;
				Rectangle b = PageBounds(spot.page);
				RectangleF r = new RectangleF(b.X + spot.place.X * b.Width, b.Y + spot.place.Y * b.Height,
					spot.place.Width * b.Width, spot.place.Height * b.Height);
				if (r.Contains(point)) return spot;
			}
			return null;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			for (int i = 0; i < pages.Count; i++) {
				if (pages[i] == null) continue;
				Rectangle b = PageBounds(i);
				if (b.IntersectsWith(e.ClipRectangle)) {
					e.Graphics.FillRectangle(Brushes.DimGray, b.X + 3, b.Y + 3, b.Width, b.Height);
					e.Graphics.DrawImage((Image)pages[i], b.X, b.Y, b.Width, b.Height);
				}
			}
		}
		protected override void OnScroll(ScrollEventArgs se)
		{
			base.OnScroll(se);
			Invalidate();
		}
		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			Focus();
		}
		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			Cursor = SpotAt(e.Location) != null ? Cursors.Hand : Cursors.Default;
		}
		protected override void OnMouseClick(MouseEventArgs e)
		{
			base.OnMouseClick(e);
			PreviewSpot spot = SpotAt(e.Location);
			if (spot != null && e.Button == MouseButtons.Left && HotSpot != null) HotSpot(spot.tag);
		}
	}
}

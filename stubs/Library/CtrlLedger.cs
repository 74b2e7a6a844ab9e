// Replacement of the maker's Library.CtrlLedger: a drawn grid (GDI+, double-buffered) for the product,
// strategy and summary grids. Cells are [x = column, y = row], 1-based; the Font*/CellAlign*/CellPad*/
// ColorOfBack properties are the style given to the cells written after them. Rows 1..HeadingSize stay
// at the top while the other rows scroll. SetSpan(x, y, width in columns, height in rows).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Library
{
	public class CtrlLedger : UserControl
	{
		public event CellOverHappened CellOver;
		public event CellClickHappened CellClick;
		public event ScrolledHappened Scrolled;

		private class Cell
		{
			public string Text;
			public Font Font;
			public int AlignX, AlignY, PadX, PadY;
			public Color Back;
		}

		private Dictionary<Point, Cell> cells = new Dictionary<Point, Cell>();
		private Dictionary<Point, Size> spans = new Dictionary<Point, Size>();
		private Dictionary<Point, Point> covered = new Dictionary<Point, Point>();
		private Dictionary<int, int> x_size = new Dictionary<int, int>();
		private Dictionary<int, int> y_size = new Dictionary<int, int>();
		private Dictionary<string, Font> fonts = new Dictionary<string, Font>();
		private int grid_width, grid_height, heading_size, suspend;
		private string font_name;
		private int font_size, align_x, align_y, pad_x = 3, pad_y = 1;
		private bool font_bold, font_italic, can_v, can_h, hot_tracking, tip_active;
		private Color color_back = Color.Empty;
		private Point over = Point.Empty;
		private HScrollBar bar_h = new HScrollBar();
		private VScrollBar bar_v = new VScrollBar();
		private ToolTip tip = new ToolTip();

		public CtrlLedger()
		{
			SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
			// Not a focus container: Focus() gives the grid itself the focus, so that an in-cell box
			// placed in it loses the focus and its Leave runs (Return and Escape of the editor).
			SetStyle(ControlStyles.ContainerControl, false);
			bar_h.Visible = false;
			bar_v.Visible = false;
			bar_h.Name = "ScrollH";
			bar_v.Name = "ScrollV";
			bar_h.TabStop = bar_v.TabStop = false;
			bar_h.ValueChanged += delegate { OnScrolled(); };
			bar_v.ValueChanged += delegate { OnScrolled(); };
			Controls.Add(bar_h);
			Controls.Add(bar_v);
		}

		//// cells and style

		public string this[int x, int y] {
			get {
				Cell c;
				return cells.TryGetValue(new Point(x, y), out c) ? c.Text : string.Empty;
			}
			set {
				Cell c = new Cell();
				c.Text = value == null ? string.Empty : value.Replace("\r\n", "\n");
				c.Font = StyleFont();
				c.AlignX = align_x;
				c.AlignY = align_y;
				c.PadX = pad_x;
				c.PadY = pad_y;
				c.Back = color_back;
				cells[new Point(x, y)] = c;
				Extend(x, y);
				Changed();
			}
		}

		public string FontName { get { return font_name; } set { font_name = value; } }
		public int FontSize { get { return font_size; } set { font_size = value; } }
		public bool FontBold { get { return font_bold; } set { font_bold = value; } }
		public bool FontItalic { get { return font_italic; } set { font_italic = value; } }
		public int CellAlignX { get { return align_x; } set { align_x = value; } }
		public int CellAlignY { get { return align_y; } set { align_y = value; } }
		public int CellPadX { get { return pad_x; } set { pad_x = value; } }
		public int CellPadY { get { return pad_y; } set { pad_y = value; } }
		public Color ColorOfBack { get { return color_back; } set { color_back = value; } }

		public bool CanScrollV { get { return can_v; } set { can_v = value; Changed(); } }
		public bool CanScrollH { get { return can_h; } set { can_h = value; Changed(); } }
		public bool HotTracking { get { return hot_tracking; } set { hot_tracking = value; Changed(); } }
		public bool TipActive { get { return tip_active; } set { tip_active = value; if (!value) tip.SetToolTip(this, null); } }

		/// <summary>Rows 1..HeadingSize stay at the top when the rest scrolls.</summary>
		public int HeadingSize { get { return heading_size; } set { heading_size = Math.Max(0, value); Changed(); } }
		/// <summary>Last column written or sized.</summary>
		public int GridWidth { get { return grid_width; } }
		/// <summary>Last row written or sized.</summary>
		public int GridHeight { get { return grid_height; } }

		public void Reset()
		{
			cells.Clear();
			spans.Clear();
			covered.Clear();
			x_size.Clear();
			y_size.Clear();
			grid_width = grid_height = heading_size = 0;
			color_back = Color.Empty;
			over = Point.Empty;
			bar_h.Value = 0;
			bar_v.Value = 0;
			Changed();
		}

		/// <summary>Starts a batch of changes: nothing is redrawn until Resume.</summary>
		public void Suspend() { suspend++; }

		public void Resume()
		{
			if (suspend > 0) suspend--;
			Changed();
		}

		/// <summary>Joins the cells from (x, y), width columns across and height rows down, into one
		/// cell that shows the text of (x, y).</summary>
		public void SetSpan(int x, int y, int width, int height)
		{
			Point at = new Point(x, y);
			Size old;
			if (spans.TryGetValue(at, out old)) {
				for (int i = 0; i < old.Width; i++) for (int j = 0; j < old.Height; j++) covered.Remove(new Point(x + i, y + j));
				spans.Remove(at);
			}
			if (width > 1 || height > 1) {
				spans[at] = new Size(Math.Max(1, width), Math.Max(1, height));
				for (int i = 0; i < width; i++) for (int j = 0; j < height; j++) if (i > 0 || j > 0) covered[new Point(x + i, y + j)] = at;
			}
			Changed();
		}

		//// sizes

		public void XSize(int x, int size) { x_size[x] = Math.Max(0, size); Extend(x, 0); Changed(); }
		public void YSize(int y, int size) { y_size[y] = Math.Max(0, size); Extend(0, y); Changed(); }
		public int GetXSize(int x) { int s; return x_size.TryGetValue(x, out s) ? s : DefaultX(); }
		public int GetYSize(int y) { int s; return y_size.TryGetValue(y, out s) ? s : DefaultY(); }

		/// <summary>Width that fits the widest text of column x (spanned cells left out), 0 when the
		/// column has no text.</summary>
		public int XAuto(int x)
		{
			int size = 0;
			foreach (KeyValuePair<Point, Cell> p in cells) {
				if (p.Key.X != x || p.Value.Text.Length == 0 || SpanOf(p.Key).Width > 1) continue;
				size = Math.Max(size, Measure(p.Value).Width + 2 * p.Value.PadX + 1);
			}
			return size;
		}

		/// <summary>Height that fits the tallest text of row y (cells spanning rows left out), 0 when
		/// the row has no text.</summary>
		public int YAuto(int y)
		{
			int size = 0;
			foreach (KeyValuePair<Point, Cell> p in cells) {
				if (p.Key.Y != y || p.Value.Text.Length == 0 || SpanOf(p.Key).Height > 1) continue;
				size = Math.Max(size, Measure(p.Value).Height + 2 * p.Value.PadY + 1);
			}
			return size;
		}

		/// <summary>Scrolls so that cell (x, y) shows and returns its top-left corner in control
		/// coordinates.</summary>
		public Point BringIntoView(int x, int y)
		{
			UpdateBars();
			Rectangle view = DataView();
			if (can_h || bar_h.Visible) {
				int left = ColumnLeft(x), right = left + GetXSize(x);
				if (right - bar_h.Value > view.Width) SetBar(bar_h, right - view.Width);
				if (left < bar_h.Value) SetBar(bar_h, left);
			}
			if (y > heading_size) {
				int top = RowTop(y) - HeadingHeight(), bottom = top + GetYSize(y);
				if (bottom - bar_v.Value > view.Height) SetBar(bar_v, bottom - view.Height);
				if (top < bar_v.Value) SetBar(bar_v, top);
			}
			return CellBounds(x, y).Location;
		}

		//// layout

		private void Extend(int x, int y)
		{
			grid_width = Math.Max(grid_width, x);
			grid_height = Math.Max(grid_height, y);
		}

		private void Changed()
		{
			if (suspend > 0) return;
			UpdateBars();
			Invalidate();
		}

		private Font StyleFont()
		{
			string name = string.IsNullOrEmpty(font_name) ? Font.Name : font_name;
			float size = font_size > 0 ? font_size : Font.Size;
			FontStyle style = (font_bold ? FontStyle.Bold : FontStyle.Regular) | (font_italic ? FontStyle.Italic : FontStyle.Regular);
			string key = name + "|" + size + "|" + (int)style;
			Font f;
			if (!fonts.TryGetValue(key, out f)) {
				f = new Font(name, size, style, GraphicsUnit.Point);
				fonts[key] = f;
			}
			return f;
		}

		private Size Measure(Cell c)
		{
			Size s = TextRenderer.MeasureText(c.Text, c.Font, Size.Empty, TextFormatFlags.NoPadding);
			return s;
		}

		private int DefaultX() { return 64; }
		private int DefaultY() { return Font.Height + 2 * pad_y + 1; }

		private Size SpanOf(Point at)
		{
			Size s;
			return spans.TryGetValue(at, out s) ? s : new Size(1, 1);
		}

		private int ColumnLeft(int x)
		{
			int left = 0;
			for (int i = 1; i < x; i++) left += GetXSize(i);
			return left;
		}

		private int RowTop(int y)
		{
			int top = 0;
			for (int j = 1; j < y; j++) top += GetYSize(j);
			return top;
		}

		private int HeadingHeight() { return RowTop(heading_size + 1); }

		/// <summary>The part of the control that shows the scrolling rows.</summary>
		private Rectangle DataView()
		{
			int w = ClientSize.Width - (bar_v.Visible ? bar_v.Width : 0);
			int h = ClientSize.Height - (bar_h.Visible ? bar_h.Height : 0);
			int head = Math.Min(HeadingHeight(), h);
			return new Rectangle(0, head, Math.Max(0, w), Math.Max(0, h - head));
		}

		/// <summary>Where cell (x, y), with its span, is drawn now, in control coordinates.</summary>
		private Rectangle CellBounds(int x, int y)
		{
			Size span = SpanOf(new Point(x, y));
			int w = 0, h = 0;
			for (int i = 0; i < span.Width; i++) w += GetXSize(x + i);
			for (int j = 0; j < span.Height; j++) h += GetYSize(y + j);
			int top = RowTop(y) - (y > heading_size ? bar_v.Value : 0);
			return new Rectangle(ColumnLeft(x) - bar_h.Value, top, w, h);
		}

		private void UpdateBars()
		{
			if (suspend > 0) return;
			int full_w = ColumnLeft(grid_width + 1);
			int full_h = RowTop(grid_height + 1) - HeadingHeight();
			bool show_v = false, show_h = false;
			for (int pass = 0; pass < 2; pass++) {
				int w = ClientSize.Width - (show_v ? bar_v.Width : 0);
				int h = ClientSize.Height - HeadingHeight() - (show_h ? bar_h.Height : 0);
				show_v = can_v && full_h > h;
				show_h = can_h && full_w > w;
			}
			bar_v.Visible = show_v;
			bar_h.Visible = show_h;
			Rectangle view = DataView();
			bar_v.SetBounds(ClientSize.Width - bar_v.Width, view.Top, bar_v.Width, view.Height);
			bar_h.SetBounds(0, ClientSize.Height - bar_h.Height, ClientSize.Width - (show_v ? bar_v.Width : 0), bar_h.Height);
			Fit(bar_v, show_v ? full_h : 0, view.Height, GetYSize(heading_size + 1));
			Fit(bar_h, show_h ? full_w : 0, view.Width, DefaultX() / 2);
		}

		private static void Fit(ScrollBar bar, int full, int view, int step)
		{
			int large = Math.Max(1, view);
			bar.Minimum = 0;
			bar.Maximum = Math.Max(0, full - 1);
			bar.LargeChange = Math.Min(large, bar.Maximum + 1);
			bar.SmallChange = Math.Max(1, Math.Min(step, large));
			int most = Math.Max(0, full - large);
			if (bar.Value > most) bar.Value = most;
		}

		private void SetBar(ScrollBar bar, int value)
		{
			int most = Math.Max(0, bar.Maximum - bar.LargeChange + 1);
			bar.Value = Math.Max(0, Math.Min(most, value));
		}

		private void OnScrolled()
		{
			Invalidate();
			if (Scrolled != null) Scrolled();
		}

		protected override void OnLayout(LayoutEventArgs e)
		{
			base.OnLayout(e);
			UpdateBars();
		}

		//// drawing

		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			g.Clear(BackColor);
			Rectangle view = DataView();
			Rectangle head = new Rectangle(0, 0, view.Width, view.Top);
			PaintRows(g, view, heading_size + 1, grid_height);
			PaintRows(g, head, 1, heading_size);
			base.OnPaint(e);
		}

		private void PaintRows(Graphics g, Rectangle clip, int y_first, int y_last)
		{
			if (clip.Width <= 0 || clip.Height <= 0) return;
			g.SetClip(clip);
			using (Pen line = new Pen(SystemColors.ControlDark)) {
				for (int y = y_first; y <= y_last; y++) {
					if (GetYSize(y) == 0) continue;
					for (int x = 1; x <= grid_width; x++) {
						if (GetXSize(x) == 0 || covered.ContainsKey(new Point(x, y))) continue;
						Rectangle r = CellBounds(x, y);
						if (r.Right < clip.Left || r.Left > clip.Right || r.Bottom < clip.Top || r.Top > clip.Bottom) continue;
						PaintCell(g, line, x, y, r);
					}
				}
			}
			g.ResetClip();
		}

		private void PaintCell(Graphics g, Pen line, int x, int y, Rectangle r)
		{
			Cell c;
			cells.TryGetValue(new Point(x, y), out c);
			if (c != null && !c.Back.IsEmpty) {
				using (Brush b = new SolidBrush(c.Back)) g.FillRectangle(b, r);
			}
			if (hot_tracking && y > heading_size && y == over.Y) {
				using (Brush b = new SolidBrush(Color.FromArgb(48, SystemColors.Highlight))) g.FillRectangle(b, r);
			}
			g.DrawLine(line, r.Right - 1, r.Top, r.Right - 1, r.Bottom - 1);
			g.DrawLine(line, r.Left, r.Bottom - 1, r.Right - 1, r.Bottom - 1);
			if (c == null || c.Text.Length == 0) return;
			Rectangle inner = new Rectangle(r.X + c.PadX, r.Y + c.PadY, r.Width - 2 * c.PadX - 1, r.Height - 2 * c.PadY - 1);
			TextFormatFlags flags = TextFormatFlags.NoPadding | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix;
			flags |= c.AlignX == 1 ? TextFormatFlags.HorizontalCenter : c.AlignX == 2 ? TextFormatFlags.Right : TextFormatFlags.Left;
			flags |= c.AlignY == 1 ? TextFormatFlags.VerticalCenter : c.AlignY == 2 ? TextFormatFlags.Bottom : TextFormatFlags.Top;
			TextRenderer.DrawText(g, c.Text, c.Font, inner, ForeColor, flags);
		}

		//// mouse

		/// <summary>The cell (with a span, its first cell) at a point, or (0, 0).</summary>
		private Point HitTest(Point p)
		{
			Rectangle view = DataView();
			if (p.X < 0 || p.X >= view.Width || p.Y < 0 || p.Y >= view.Bottom) return Point.Empty;
			int y_found = 0, x_found = 0;
			int top = p.Y < view.Top ? p.Y : p.Y + bar_v.Value;
			for (int y = 1, at = 0; y <= grid_height; y++) {
				at += GetYSize(y);
				if (top < at && (p.Y < view.Top) == (y <= heading_size)) { y_found = y; break; }
			}
			for (int x = 1, at = -bar_h.Value; x <= grid_width; x++) {
				at += GetXSize(x);
				if (p.X < at) { x_found = x; break; }
			}
			if (x_found == 0 || y_found == 0) return Point.Empty;
			Point cell = new Point(x_found, y_found), first;
			return covered.TryGetValue(cell, out first) ? first : cell;
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			Over(HitTest(e.Location));
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
			Over(Point.Empty);
		}

		private void Over(Point cell)
		{
			if (cell == over) return;
			over = cell;
			if (hot_tracking) Invalidate();
			if (tip_active) {
				string text = null;
				Cell c;
				if (cell != Point.Empty && cells.TryGetValue(cell, out c) && c.Text.Length > 0) {
					Rectangle r = CellBounds(cell.X, cell.Y);
					Size s = Measure(c);
					if (s.Width + 2 * c.PadX + 1 > r.Width || s.Height + 2 * c.PadY + 1 > r.Height) text = c.Text;
				}
				tip.SetToolTip(this, text);
			}
			if (CellOver != null) CellOver(cell.X, cell.Y);
		}

		protected override void OnMouseClick(MouseEventArgs e)
		{
			base.OnMouseClick(e);
			Point cell = HitTest(e.Location);
			if (cell == Point.Empty) return;
			Rectangle r = CellBounds(cell.X, cell.Y);
			if (CellClick != null) CellClick(cell.X, cell.Y, r, new Point(e.X - r.X, e.Y - r.Y), e.Button);
		}

		protected override void OnMouseWheel(MouseEventArgs e)
		{
			base.OnMouseWheel(e);
			if (bar_v.Visible) SetBar(bar_v, bar_v.Value - e.Delta / 120 * 3 * bar_v.SmallChange);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing) {
				foreach (Font f in fonts.Values) f.Dispose();
				fonts.Clear();
				tip.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}

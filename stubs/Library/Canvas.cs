// Replacement of the maker's Library.Canvas: pages of drawing in twips (1/1440 inch), kept as lists of
// drawing operations that the print engines add (NewPage, Text, TextBlock, Line, Rect, SigTag). A page is
// rendered on demand to an image (preview, print, PDF); signatures are drawn on their tag's place.
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.IO;
using System.Windows.Forms;
using System.Xml;

namespace Library
{
	public class Canvas
	{
		private const int OpText = 0, OpBlock = 1, OpLine = 2, OpRect = 3, OpSigTag = 4;
		private const int PrintResolution = 200;	// dpi of the page images sent to a printer
		private const int ExportResolution = 150;	// dpi of the page images placed in a PDF

		private class CanvasOp
		{
			public int kind, x, y, w, h, align, color;
			public string text = string.Empty, font = string.Empty;
			public float size;
			public bool bold, fill;
			public CanvasSigTag tag;
		}

		private class CanvasPage
		{
			public int width, height;
			public ArrayList ops = new ArrayList();
		}

		private ArrayList pages = new ArrayList();
		private SortedList sigcaps = new SortedList(StringComparer.Ordinal);
		private string printer = string.Empty;
		private int resolution = 96;
		private string image_type = "PNG";

		public Canvas() { }

		/// <summary>Names of the installed printers, or null when there is none.</summary>
		public object Printers
		{
			get
			{
				try {
					PrinterSettings.StringCollection list = PrinterSettings.InstalledPrinters;
					if (list.Count == 0) return null;
					ArrayList names = new ArrayList();
					foreach (string name in list) names.Add(name);
					return (string[])names.ToArray(typeof(string));
				} catch {
					return null;
				}
			}
		}
		public int PageTotal { get { return pages.Count; } }
		public int PageMaxWidth
		{
			get
			{
				int width = 0;
				foreach (CanvasPage p in pages) width = Math.Max(width, p.width);
				return width;
			}
		}
		/// <summary>Pixels per inch of the images made by Draw.</summary>
		public int DrawResolution { get { return resolution; } set { resolution = Math.Max(1, value); } }
		/// <summary>Encoding of the images FileOut writes: "JPEG" or "PNG".</summary>
		public string ImageType { get { return image_type; } set { image_type = value; } }

		public void Reset()
		{
			pages.Clear();
			sigcaps.Clear();
		}
		/// <summary>Clears the pages and binds the canvas to a printer (empty: the default one).</summary>
		public void Reset(string printer)
		{
			Reset();
			this.printer = printer == null ? string.Empty : printer;
		}
		/// <summary>Appends a copy of the pages and signatures of another canvas.</summary>
		public void Import(Canvas source)
		{
			foreach (CanvasPage p in source.pages) {
				CanvasPage copy = new CanvasPage();
				copy.width = p.width;
				copy.height = p.height;
				copy.ops.AddRange(p.ops);
				pages.Add(copy);
			}
			foreach (DictionaryEntry e in source.sigcaps) {
				CanvasSigCap from = (CanvasSigCap)e.Value;
				CanvasSigCap cap = new CanvasSigCap();
				cap.signed = from.signed;
				cap.bitmap = from.bitmap == null ? null : new Bitmap(from.bitmap);
				sigcaps[e.Key] = cap;
			}
		}
		/// <summary>True when the printer bound by Reset(printer) cannot be used.</summary>
		public bool Status()
		{
			try {
				PrinterSettings settings = new PrinterSettings();
				if (printer.Length > 0) settings.PrinterName = printer;
				return !settings.IsValid;
			} catch {
				return true;
			}
		}
		/// <summary>Prints every page on the printer bound by Reset(printer), as one job named title.</summary>
		public void Print(string title, Form owner, XmlElement lang)
		{
			if (pages.Count == 0) return;
			using (PrintDocument doc = new PrintDocument()) {
				doc.DocumentName = title;
				if (printer.Length > 0) doc.PrinterSettings.PrinterName = printer;
				doc.PrintController = new StandardPrintController();
				doc.DefaultPageSettings.Margins = new Margins(0, 0, 0, 0);
				// The printer's paper that matches the first page (in 1/100 inch), when it has one.
				CanvasPage first = (CanvasPage)pages[0];
				foreach (PaperSize paper in doc.PrinterSettings.PaperSizes) {
					if (Math.Abs(paper.Width - first.width / 14.4) < 5 && Math.Abs(paper.Height - first.height / 14.4) < 5) {
						doc.DefaultPageSettings.PaperSize = paper;
						break;
					}
				}
				int next = 0;
				doc.BeginPrint += (s, e) => { next = 0; };
				doc.PrintPage += (s, e) => {
					CanvasPage p = (CanvasPage)pages[next];
					using (Bitmap image = Render(p, PrintResolution, false)) {
						// Page units are 1/100 inch; the origin is moved back over the hard margins.
						e.Graphics.TranslateTransform(-e.PageSettings.HardMarginX, -e.PageSettings.HardMarginY);
						e.Graphics.DrawImage(image, new RectangleF(0, 0, p.width / 14.4f, p.height / 14.4f));
					}
					next++;
					e.HasMorePages = next < pages.Count;
				};
				doc.Print();
			}
		}
		/// <summary>Page (1-based) drawn at DrawResolution.</summary>
		public Image Draw(int page)
		{
			return Render((CanvasPage)pages[page - 1], resolution, true);
		}
		/// <summary>Writes a PDF with each page drawn to an image placed on a page of the same size.</summary>
		public void ExportToPDF(string file_name)
		{
			PdfSharp.Pdf.PdfDocument doc = new PdfSharp.Pdf.PdfDocument();
			foreach (CanvasPage p in pages) {
				PdfSharp.Pdf.PdfPage page = doc.AddPage();
				page.Width = PdfSharp.Drawing.XUnit.FromPoint(p.width / 20.0);
				page.Height = PdfSharp.Drawing.XUnit.FromPoint(p.height / 20.0);
				MemoryStream bits = new MemoryStream();
				using (Bitmap image = Render(p, ExportResolution, false)) {
					image.Save(bits, ImageFormat.Png);
				}
				bits.Position = 0;
				using (PdfSharp.Drawing.XGraphics g = PdfSharp.Drawing.XGraphics.FromPdfPage(page))
				using (PdfSharp.Drawing.XImage image = PdfSharp.Drawing.XImage.FromStream(bits)) {
					g.DrawImage(image, 0, 0, p.width / 20.0, p.height / 20.0);
				}
			}
			doc.Save(file_name);
		}

		/// <summary>Reads the pages and signatures that FileOut wrote.</summary>
		public void FileIn(string file_name)
		{
			using (BinaryReader r = new BinaryReader(File.OpenRead(file_name))) {
				if (r.ReadString() != "Canvas1") throw new InvalidDataException(file_name + " holds no canvas");
				Reset();
				for (int n = r.ReadInt32(); n > 0; n--) {
					CanvasPage p = new CanvasPage();
					p.width = r.ReadInt32();
					p.height = r.ReadInt32();
					for (int k = r.ReadInt32(); k > 0; k--) {
						CanvasOp op = new CanvasOp();
						op.kind = r.ReadInt32(); op.x = r.ReadInt32(); op.y = r.ReadInt32();
						op.w = r.ReadInt32(); op.h = r.ReadInt32(); op.align = r.ReadInt32(); op.color = r.ReadInt32();
						op.text = r.ReadString(); op.font = r.ReadString(); op.size = r.ReadSingle();
						op.bold = r.ReadBoolean(); op.fill = r.ReadBoolean();
						if (op.kind == OpSigTag) {
							op.tag = new CanvasSigTag();
							op.tag.name = r.ReadString(); op.tag.certify = r.ReadBoolean();
							op.tag.ratio = r.ReadSingle(); op.tag.baseline = r.ReadSingle();
							op.tag.color = Color.FromArgb(r.ReadInt32()); op.tag.page = pages.Count + 1;
						}
						p.ops.Add(op);
					}
					pages.Add(p);
				}
				for (int n = r.ReadInt32(); n > 0; n--) {
					string name = r.ReadString();
					CanvasSigCap cap = new CanvasSigCap();
					cap.signed = r.ReadBoolean();
					byte[] bits = r.ReadBytes(r.ReadInt32());
					if (bits.Length > 0) {
						bool jpeg = r.ReadBoolean();
						using (Image image = Image.FromStream(new MemoryStream(bits))) {
							cap.bitmap = new Bitmap(image);
						}
						if (jpeg) ClearWhite(cap.bitmap);
					} else {
						r.ReadBoolean();
					}
					sigcaps[name] = cap;
				}
			}
		}
		/// <summary>Writes the pages and signatures; signature images are encoded as ImageType says.</summary>
		public void FileOut(string file_name)
		{
			bool jpeg = string.Compare(image_type, "JPEG", true) == 0 || string.Compare(image_type, "JPG", true) == 0;
			using (BinaryWriter w = new BinaryWriter(File.Create(file_name))) {
				w.Write("Canvas1");
				w.Write(pages.Count);
				foreach (CanvasPage p in pages) {
					w.Write(p.width); w.Write(p.height); w.Write(p.ops.Count);
					foreach (CanvasOp op in p.ops) {
						w.Write(op.kind); w.Write(op.x); w.Write(op.y); w.Write(op.w); w.Write(op.h);
						w.Write(op.align); w.Write(op.color); w.Write(op.text); w.Write(op.font); w.Write(op.size);
						w.Write(op.bold); w.Write(op.fill);
						if (op.kind == OpSigTag) {
							w.Write(op.tag.name ?? string.Empty); w.Write(op.tag.certify); w.Write(op.tag.ratio);
							w.Write(op.tag.baseline); w.Write(op.tag.color.ToArgb());
						}
					}
				}
				w.Write(sigcaps.Count);
				foreach (DictionaryEntry e in sigcaps) {
					CanvasSigCap cap = (CanvasSigCap)e.Value;
					w.Write((string)e.Key);
					w.Write(cap.signed);
					byte[] bits = new byte[0];
					if (cap.bitmap != null) {
						MemoryStream s = new MemoryStream();
						if (jpeg) {
							// JPEG has no transparency: the ink goes on white, which FileIn clears again.
							using (Bitmap flat = new Bitmap(cap.bitmap.Width, cap.bitmap.Height))
							using (Graphics g = Graphics.FromImage(flat)) {
								g.Clear(Color.White);
								g.DrawImage(cap.bitmap, 0, 0, cap.bitmap.Width, cap.bitmap.Height);
								flat.Save(s, ImageFormat.Jpeg);
							}
						} else {
							cap.bitmap.Save(s, ImageFormat.Png);
						}
						bits = s.ToArray();
					}
					w.Write(bits.Length);
					w.Write(bits);
					w.Write(jpeg);
				}
			}
		}
		public bool HasSigCap(string name) { return sigcaps.ContainsKey(name); }
		/// <summary>The capture of a signature tag (null when the canvas has no tag of that name).</summary>
		public CanvasSigCap GetSigCap(string name) { return (CanvasSigCap)sigcaps[name]; }
		public void SetSigCap(string name, CanvasSigCap capture) { sigcaps[name] = capture; }
		/// <summary>Fills the preview with every page at DrawResolution and tells it where the tags are.</summary>
		public void ToPreview(CtrlPreview preview)
		{
			preview.Reset();
			for (int i = 0; i < pages.Count; i++) {
				CanvasPage p = (CanvasPage)pages[i];
				preview[i] = Draw(i + 1);
				foreach (CanvasOp op in p.ops) {
					if (op.kind == OpSigTag) {
						preview.AddHotSpot(i, new RectangleF((float)op.x / p.width, (float)op.y / p.height,
							(float)op.w / p.width, (float)op.h / p.height), op.tag);
					}
				}
			}
		}

		//// Drawing API for the print engines; positions and sizes in twips, font sizes in points.

		/// <summary>Starts a new page; what follows is drawn on it.</summary>
		public void NewPage(int width, int height)
		{
			CanvasPage p = new CanvasPage();
			p.width = width;
			p.height = height;
			pages.Add(p);
		}
		/// <summary>One line of text; y is its top, x its left, centre or right edge by align.</summary>
		public void Text(int x, int y, string text, string font, float size, bool bold, StringAlignment align)
		{
			CanvasOp op = Add(OpText, x, y, 0, 0, Color.Black);
			op.text = text == null ? string.Empty : text;
			op.font = font;
			op.size = size;
			op.bold = bold;
			op.align = (int)align;
		}
		/// <summary>Text wrapped in a column of the width; returns the height it takes.</summary>
		public int TextBlock(int x, int y, int width, string text, string font, float size, bool bold)
		{
			text = text == null ? string.Empty : text;
			int height;
			using (Bitmap b = new Bitmap(1, 1))
			using (Graphics g = Graphics.FromImage(b))
			using (Font f = MakeFont(font, size, bold, 1440)) {
				height = (int)Math.Ceiling(g.MeasureString(text, f, width).Height);
			}
			CanvasOp op = Add(OpBlock, x, y, width, height, Color.Black);
			op.text = text;
			op.font = font;
			op.size = size;
			op.bold = bold;
			return height;
		}
		public void Line(int x1, int y1, int x2, int y2, int weight, Color color)
		{
			Add(OpLine, x1, y1, x2, y2, color).size = weight;
		}
		public void Rect(int x, int y, int width, int height, Color color, bool fill)
		{
			Add(OpRect, x, y, width, height, color).fill = fill;
		}
		/// <summary>A signature hot spot on the current page; its capture starts unsigned.</summary>
		public void SigTag(CanvasSigTag tag, Rectangle area)
		{
			tag.page = pages.Count;
			Add(OpSigTag, area.X, area.Y, area.Width, area.Height, tag.color).tag = tag;
			if (!sigcaps.ContainsKey(tag.name)) sigcaps[tag.name] = new CanvasSigCap();
		}

		private CanvasOp Add(int kind, int x, int y, int w, int h, Color color)
		{
			if (pages.Count == 0) throw new InvalidOperationException("NewPage first");
			CanvasOp op = new CanvasOp();
			op.kind = kind; op.x = x; op.y = y; op.w = w; op.h = h; op.color = color.ToArgb();
			((CanvasPage)pages[pages.Count - 1]).ops.Add(op);
			return op;
		}

		private static Font MakeFont(string font, float size, bool bold, float ppi)
		{
			return new Font(font, Math.Max(size * ppi / 72f, 1f), bold ? FontStyle.Bold : FontStyle.Regular, GraphicsUnit.Pixel);
		}

		/// <summary>A page drawn at ppi; on screen the unsigned tags are shaded to show where to click.</summary>
		private Bitmap Render(CanvasPage p, int ppi, bool screen)
		{
			float f = ppi / 1440f;
			Bitmap image = new Bitmap(Math.Max(1, (int)(p.width * f)), Math.Max(1, (int)(p.height * f)));
			image.SetResolution(ppi, ppi);
			using (Graphics g = Graphics.FromImage(image)) {
				g.Clear(Color.White);
				g.SmoothingMode = SmoothingMode.AntiAlias;
				g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
				foreach (CanvasOp op in p.ops) {
					Color color = Color.FromArgb(op.color);
					switch (op.kind) {
					case OpText:
						using (Font font = MakeFont(op.font, op.size, op.bold, ppi))
						using (Brush brush = new SolidBrush(color)) {
							float x = op.x * f;
							float width = g.MeasureString(op.text, font).Width;
							if (op.align == (int)StringAlignment.Center) x -= width / 2;
							else if (op.align == (int)StringAlignment.Far) x -= width;
							g.DrawString(op.text, font, brush, x, op.y * f);
						}
						break;
					case OpBlock:
						using (Font font = MakeFont(op.font, op.size, op.bold, ppi))
						using (Brush brush = new SolidBrush(color)) {
							g.DrawString(op.text, font, brush, new RectangleF(op.x * f, op.y * f, op.w * f, op.h * f + font.Height));
						}
						break;
					case OpLine:
						using (Pen pen = new Pen(color, Math.Max(1f, op.size * f))) {
							g.DrawLine(pen, op.x * f, op.y * f, op.w * f, op.h * f);
						}
						break;
					case OpRect:
						if (op.fill) {
							using (Brush brush = new SolidBrush(color)) g.FillRectangle(brush, op.x * f, op.y * f, op.w * f, op.h * f);
						} else {
							using (Pen pen = new Pen(color, 1f)) g.DrawRectangle(pen, op.x * f, op.y * f, op.w * f, op.h * f);
						}
						break;
					case OpSigTag:
						CanvasSigCap cap = (CanvasSigCap)sigcaps[op.tag.name];
						RectangleF area = new RectangleF(op.x * f, op.y * f, op.w * f, op.h * f);
						if (cap != null && cap.signed && cap.bitmap != null) {
							g.DrawImage(cap.bitmap, area);
						} else if (screen && !op.tag.certify) {
							using (Brush brush = new SolidBrush(Color.FromArgb(64, 255, 220, 0))) g.FillRectangle(brush, area);
						}
						break;
					}
				}
			}
			return image;
		}

		/// <summary>Makes the near-white pixels of a signature read back from JPEG transparent.</summary>
		private static void ClearWhite(Bitmap bitmap)
		{
			for (int y = 0; y < bitmap.Height; y++) {
				for (int x = 0; x < bitmap.Width; x++) {
					Color c = bitmap.GetPixel(x, y);
					if (c.R > 200 && c.G > 200 && c.B > 200) bitmap.SetPixel(x, y, Color.Transparent);
				}
			}
		}
	}
}

// Replacement of the maker's Library.FormSignature: a pad on which the user signs with the mouse. The pad
// has the tag's width-to-height Ratio, a guide line at Base (fraction of the height) and draws with CPen.
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Library
{
	public class FormSignature : Form
	{
		private const int PadWidth = 600;
		private InitFile init = new InitFile();
		private float ratio = 4f;
		private float baseline = 0.75f;
		private Color pen = Color.Navy;
		private ArrayList strokes = new ArrayList();	// each an ArrayList of Point
		private ArrayList stroke;
		private Panel PanelPad;
		private Button PushOK, PushClear, PushCancel;

		public FormSignature()
		{
			Text = "Signature";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			PanelPad = new Panel();
			PanelPad.Name = "PanelPad";
			PanelPad.BackColor = Color.White;
			PanelPad.BorderStyle = BorderStyle.FixedSingle;
			PanelPad.Cursor = Cursors.Cross;
			PanelPad.Paint += PanelPad_Paint;
			PanelPad.MouseDown += PanelPad_MouseDown;
			PanelPad.MouseMove += PanelPad_MouseMove;
			PanelPad.MouseUp += (s, e) => { stroke = null; };
			PushOK = MakeButton("PushOK", "OK");
			PushOK.DialogResult = DialogResult.OK;
			PushOK.Enabled = false;
			PushClear = MakeButton("PushClear", "Clear");
			PushClear.Click += (s, e) => { strokes.Clear(); PushOK.Enabled = false; PanelPad.Invalidate(); };
			PushCancel = MakeButton("PushCancel", "Cancel");
			PushCancel.DialogResult = DialogResult.Cancel;
			AcceptButton = PushOK;
			CancelButton = PushCancel;
			Controls.AddRange(new Control[] { PanelPad, PushOK, PushClear, PushCancel });
			Arrange();
		}

		public InitFile Init { get { return init; } }
		/// <summary>Width of the pad divided by its height.</summary>
		public float Ratio { get { return ratio; } set { ratio = value; Arrange(); } }
		/// <summary>Height of the guide line as a fraction of the pad's height from its top.</summary>
		public float Base { get { return baseline; } set { baseline = value; PanelPad.Invalidate(); } }
		public Color CPen { get { return pen; } set { pen = value; PanelPad.Invalidate(); } }
		/// <summary>The strokes on a transparent image of the pad's size; null when nothing was drawn.</summary>
		public Bitmap Signature
		{
			get
			{
				if (strokes.Count == 0) return null;
				Bitmap image = new Bitmap(PanelPad.ClientSize.Width, PanelPad.ClientSize.Height);
				using (Graphics g = Graphics.FromImage(image)) {
					g.Clear(Color.Transparent);
					DrawStrokes(g);
				}
				return image;
			}
		}
		/// <summary>The pad needs a mouse and a box with a usable shape.</summary>
		public bool CanOpen(Form owner)
		{
			return SystemInformation.MousePresent && ratio > 0;
		}

		private Button MakeButton(string name, string text)
		{
			Button b = new Button();
			b.Name = name;
			b.Text = text;
			b.Size = new Size(90, 28);
			return b;
		}

		private void Arrange()
		{
			int height = (int)(PadWidth / (ratio > 0.5f ? ratio : 0.5f));
			PanelPad.SetBounds(12, 12, PadWidth, height);
			int y = PanelPad.Bottom + 12;
			PushClear.Location = new Point(12, y);
			PushCancel.Location = new Point(PanelPad.Right - PushCancel.Width, y);
			PushOK.Location = new Point(PushCancel.Left - PushOK.Width - 8, y);
			ClientSize = new Size(PadWidth + 24, y + PushOK.Height + 12);
		}

		private void DrawStrokes(Graphics g)
		{
			g.SmoothingMode = SmoothingMode.AntiAlias;
			using (Pen p = new Pen(pen, 3f)) {
				p.StartCap = LineCap.Round;
				p.EndCap = LineCap.Round;
				p.LineJoin = LineJoin.Round;
				foreach (ArrayList s in strokes) {
					if (s.Count > 1) g.DrawLines(p, (Point[])s.ToArray(typeof(Point)));
					else g.FillEllipse(new SolidBrush(pen), ((Point)s[0]).X - 2, ((Point)s[0]).Y - 2, 4, 4);
				}
			}
		}

		private void PanelPad_Paint(object sender, PaintEventArgs e)
		{
			int y = (int)(PanelPad.ClientSize.Height * baseline);
			using (Pen guide = new Pen(Color.LightGray, 1f)) {
				guide.DashStyle = DashStyle.Dash;
				e.Graphics.DrawLine(guide, 8, y, PanelPad.ClientSize.Width - 8, y);
			}
			DrawStrokes(e.Graphics);
		}

		private void PanelPad_MouseDown(object sender, MouseEventArgs e)
		{
			if (e.Button != MouseButtons.Left) return;
			stroke = new ArrayList();
			stroke.Add(e.Location);
			strokes.Add(stroke);
			PushOK.Enabled = true;
			ActiveControl = PushOK;
			PanelPad.Invalidate();
		}

		private void PanelPad_MouseMove(object sender, MouseEventArgs e)
		{
			if (stroke == null || e.Button != MouseButtons.Left) return;
			stroke.Add(e.Location);
			PanelPad.Invalidate();
		}
	}
}

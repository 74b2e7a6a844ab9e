using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace Library
{
	public class Canvas
	{
		public Canvas() { }
		public object Printers { get { throw new NotImplementedException(); } }          // only compared with null
		public int PageTotal { get { throw new NotImplementedException(); } }
		public int PageMaxWidth { get { throw new NotImplementedException(); } }         // twips
		public int DrawResolution { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
		public string ImageType { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }   // used: set
		public void Reset() { throw new NotImplementedException(); }
		public void Reset(string printer) { throw new NotImplementedException(); }
		public void Import(Canvas source) { throw new NotImplementedException(); }
		public bool Status() { throw new NotImplementedException(); }
		public void Print(string title, Form owner, XmlElement lang) { throw new NotImplementedException(); }
		public Image Draw(int page) { throw new NotImplementedException(); }
		public void ExportToPDF(string file_name) { throw new NotImplementedException(); }
		public void FileIn(string file_name) { throw new NotImplementedException(); }
		public void FileOut(string file_name) { throw new NotImplementedException(); }
		public bool HasSigCap(string name) { throw new NotImplementedException(); }
		public CanvasSigCap GetSigCap(string name) { throw new NotImplementedException(); }
		public void SetSigCap(string name, CanvasSigCap capture) { throw new NotImplementedException(); }
		public void ToPreview(CtrlPreview preview) { throw new NotImplementedException(); }
	}
}

using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace Library
{
	public class ProfileItem
	{
		public ProfileItem(string item_name, object item_data) { throw new NotImplementedException(); }
		public string ItemName { get { throw new NotImplementedException(); } }
		public object ItemData { get { throw new NotImplementedException(); } }
	}
}

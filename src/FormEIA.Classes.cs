/*
 * Holds the form's key-feature and product entries, plus a text box that keeps navigation keys.
 * Each KeyFeatureItem reads its fields from a Packet and splits a '|'-separated caption into
 * parts. KeyFeatureList adds items without duplicates, keeps items of the same grid group
 * together, and reports the largest part count as its height.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using Library;

namespace FormEIA
{
	public partial class FormEIA : Library.ProdForm
	{

		#region 定義
		protected class KeyFeatureItem {
			public string		group_name;
			public string		caption;
			public string		text;
			public string		grid_group;
			public string		key_rate;
			public string[]		list;

			public KeyFeatureItem(Library.Packet p) {
				group_name			= p.GetString("GroupName");
				caption				= p.GetString("KeyFeatureCaption");
				text				= p.GetString("KeyFeatureText");
				grid_group			= p.GetString("GridGroup");
				key_rate			= p.GetString("KeyRate");
				list				= new String[0];
				// Splitting an empty caption would give one empty part, so an empty caption leaves
				// zero parts instead.
				if (caption.Length > 0)
					list			= caption.Split('|');
			}

			public int Count {
				get {
					return list.Length;
				}
			}
			public int Height {
				get {
					return list.Length;
				}
			}
			public string this[int i] {
				get {
					return list[i];
				}
			}
		}
		protected class KeyFeatureList {
			public ArrayList	list;
			public KeyFeatureList() {
				list				= new ArrayList();
			}
			public int Count {
				get {
					return list.Count;
				}
			}
			public int Height {
				get {
					// Stays 0 for an empty list.
					int height		= 0;
					for (int i=0; i<list.Count; ++i) {
						KeyFeatureItem item	= (KeyFeatureItem)list[i];
						height		= Math.Max(height, item.Height);
					}
					return height;
				}
			}
			public KeyFeatureItem this[int i] {
				get {
					return (KeyFeatureItem)list[i];
				}
			}
			public void Clear() {
				list.Clear();
			}
			public int Find(KeyFeatureItem item) {
				int found		= -1;
				for (int j=0; j<list.Count; ++j) {
					KeyFeatureItem listed	= (KeyFeatureItem)list[j];
					// Matches group name and caption ignoring case, and returns the first match or
					// -1.
					if (string.Compare(listed.group_name, item.group_name, true) == 0
					&&	string.Compare(listed.caption, item.caption, true) == 0) {
						found	= j;
						break;
					}
				}
				return found;
			}
			public void Append(KeyFeatureItem item) {
				if (Find(item) == -1) {
					bool	inserted	= false;
					int		insert_at	= list.Count;
					// Scanning from the end, an equal grid group puts the item right after the
					// last item of that group. Otherwise it goes before the earliest item whose
					// group sorts after it, or at the end. Example: with groups A,C,C and a new B,
					// both C entries set insert_at to 2 and then 1, so B lands at index 1.
					for (int i=list.Count; i>0; --i) {
						int	cmp	= String.Compare(item.grid_group, this[i-1].grid_group, true);
						if (cmp == 0) {
							list.Insert(i, item);
							inserted	= true;
							break;
						} else if (cmp < 0) {
							insert_at	= i-1;
						}
					}
					if (!inserted) {
						list.Insert(insert_at, item);
					}
				}
			}
		}
		protected class ProductItem {
			private string		name;
			private string		prod_index;

			public ProductItem(string name, string prod_index) {
				this.name			= name;
				this.prod_index		= prod_index;
			}
			public string ProdIndex {
				get {
					return prod_index;
				}
			}
			public bool IsEqual(string p_index) {
				return String.Compare(prod_index, p_index, true) == 0;
			}
			/// <summary>
			/// Returns the name, so list controls display it.
			/// </summary>
			public override string ToString() {
				return name;
			}
		}

		#endregion

		protected class PopupTextBox : TextBox {
			/// <summary>
			/// Reporting these keys as input keys lets the box receive them in its key events, so
			/// the form does not use them to move focus.
			/// </summary>
			protected override bool IsInputKey(System.Windows.Forms.Keys keyData) {
				switch (keyData) {
				case Keys.Tab:
				case Keys.Return:
				case Keys.Escape:
				case Keys.Tab | Keys.Shift:
					return true;
				default:
					return base.IsInputKey (keyData);
				}
			}
		}
	}
}

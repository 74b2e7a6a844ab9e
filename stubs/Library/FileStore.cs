// Replacement of the maker's Library.FileStore: reads and writes the saved cases of MyStore, one
// file per case in the store folder, each a <Store> element holding the case's packets in Packet
// markup.
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Xml;

namespace Library
{
	public static class FileStore
	{
		/// <summary>The packets saved under the name in the store folder; throws when there is no such case.</summary>
		public static ArrayList Load(string path_to_store, string store_name)
		{
			return Packets(Read(FileName(path_to_store, store_name)));
		}

		internal const string Extension = ".NETStore";

		/// <summary>The file of a case: the name, without regard to case, escaped so that any text makes one file name.</summary>
		internal static string FileName(string path_to_store, string store_name)
		{
			return Path.Combine(path_to_store, Uri.EscapeDataString(store_name.Trim().ToLowerInvariant()) + Extension);
		}

		/// <summary>The root element of a case file.</summary>
		internal static XmlElement Read(string file_name)
		{
			XmlDocument doc = new XmlDocument();
			doc.Load(file_name);
			if (doc.DocumentElement.Name != "Store") {throw new InvalidDataException(file_name + " is not a saved case.");}
			return doc.DocumentElement;
		}

		/// <summary>Every case file of the store folder, by name; unreadable files are left out.</summary>
		internal static SortedList ReadAll(string path_to_store)
		{
			SortedList result = new SortedList(StringComparer.CurrentCultureIgnoreCase);
			if (Directory.Exists(path_to_store)) {
				foreach (string file in Directory.GetFiles(path_to_store, "*" + Extension)) {
					try {
						XmlElement root = Read(file);
						result[root.GetAttribute("Name")] = root;
					} catch {}
				}
			}
			return result;
		}

		/// <summary>The packets of a case element, each tagged by its element name.</summary>
		internal static ArrayList Packets(XmlElement root)
		{
			ArrayList result = new ArrayList();
			foreach (XmlNode node in root.ChildNodes) {
				if (node is XmlElement) {
					Packet p = new Packet();
					p.Tag = node.Name;
					p.MarkupIn(node.OuterXml, node.Name);
					result.Add(p);
				}
			}
			return result;
		}

		/// <summary>The markup of a case: name, description, date saved and the tagged packets.</summary>
		internal static string Markup(string store_name, string description, ArrayList data)
		{
			StringBuilder text = new StringBuilder();
			XmlDocument doc = new XmlDocument();
			XmlElement root = doc.CreateElement("Store");
			root.SetAttribute("Name", store_name.Trim());
			root.SetAttribute("Description", description);
			root.SetAttribute("Saved", DateTime.Now.ToString("s"));
			foreach (object o in data) {
				Packet p = o as Packet;
				if (p != null && p.Tag is string) {text.Append(p.MarkupOut((string)p.Tag));}
			}
			root.InnerXml = text.ToString();
			return root.OuterXml;
		}

		/// <summary>Writes a case element into the store folder under its name.</summary>
		internal static void Write(string path_to_store, string markup)
		{
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(markup);
			Directory.CreateDirectory(path_to_store);
			string file = FileName(path_to_store, doc.DocumentElement.GetAttribute("Name"));
			File.WriteAllText(file + ".tmp", markup, Encoding.UTF8);
			if (File.Exists(file)) {File.Delete(file);}
			File.Move(file + ".tmp", file);
		}
	}
}

// Replacement of the maker's Library.AppUpdate: the time of the last update check, kept per user in
// the work folder, and the rule that says when the next one is due. Invoke is a stand-in: the
// update service is a server that cannot be had here, so it finds nothing newer and says so.
using System;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using System.Xml;

namespace Library
{
	public static class AppUpdate
	{
		/// <summary>Stand-in for the update service: there is never a newer build to install.</summary>
		public static void Invoke(Form the_parent, XmlElement lang, ProxySetup proxy_setup, string service_url, int service_timeout, string service_gate, string service_key, string update_build, string rpath)
		{
			MyMessageBox.Show(the_parent, "No newer version of this program is available.", "Update",
				MessageBoxButtons.OK, MessageBoxIcon.Information, 1f, lang);
		}

		/// <summary>The tick count of the last check; the first time, the clock starts now.</summary>
		public static long LastGet(string service_gate, string update_build)
		{
			string file = LastFile(service_gate, update_build);
			long last;
			if (File.Exists(file) && Int64.TryParse(File.ReadAllText(file).Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out last)) {
				return last;
			}
			LastSet(service_gate, update_build, 0);
			return DateTime.Now.Ticks;
		}

		/// <summary>Keeps the tick count of the last check; 0 stands for a check made now.</summary>
		public static void LastSet(string service_gate, string update_build, long update_last)
		{
			if (update_last == 0) {update_last = DateTime.Now.Ticks;}
			string file = LastFile(service_gate, update_build);
			Directory.CreateDirectory(Path.GetDirectoryName(file));
			File.WriteAllText(file, update_last.ToString(CultureInfo.InvariantCulture));
		}

		/// <summary>Asks whether to look for a newer version now.</summary>
		public static DialogResult UpdateAsk(Form the_parent, XmlElement lang, float font_factor, ProxySetup proxy_setup, bool is_auto)
		{
			string text = is_auto ? "It is time to check for a newer version of this program. Check now?"
				: "Check for a newer version of this program now?";
			return MyMessageBox.Show(the_parent, text, "Update", MessageBoxButtons.YesNo,
				MessageBoxIcon.Question, font_factor, lang);
		}

		/// <summary>Whether a check is due. update_delay is "DayCount=n": -1 (or no such rule) never
		/// checks, 0 checks at every start, n checks once n days have passed since the last check.
		/// update_last is a tick count, 0 for a check made now, -1 for never. update_next is the
		/// date of the next check, empty when there is none.</summary>
		public static UpdateAction UpdateTest(string update_delay, long update_last, out string update_next)
		{
			update_next = string.Empty;
			int days = DayCount(update_delay);
			if (days < 0 || update_last == -1) {return UpdateAction.Not;}
			DateTime last = (update_last <= 0) ? DateTime.Now : new DateTime(update_last);
			DateTime next = last.AddDays(days);
			update_next = next.ToShortDateString();
			if (days == 0 || DateTime.Now >= next) {return UpdateAction.Now;}
			return UpdateAction.Wait;
		}

		private static int DayCount(string update_delay)
		{
			string[] part = (update_delay == null ? string.Empty : update_delay).Split('=');
			int days;
			if (part.Length == 2 && String.Compare(part[0].Trim(), "DayCount", true) == 0
				&& Int32.TryParse(part[1].Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out days)) {
				return days;
			}
			return -1;
		}

		private static string LastFile(string service_gate, string update_build)
		{
			return WorkPath.FolderBuild(WorkPathType.Regional, service_gate, update_build) + "Update.Last";
		}
	}
}

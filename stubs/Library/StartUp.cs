// Replacement of the maker's Library.StartUp: tells a product's first run for this user.
using System;
using System.IO;
using System.Windows.Forms;

namespace Library
{
	public static class StartUp
	{
		/// <summary>
		/// True the first time this user runs this build (the product's ServiceGate and UpdateBuild in
		/// info); a marker file in the user's work folder for the build remembers the run.
		/// </summary>
		public static bool Run(Form the_parent, string rpath, Packet info, InitFile init)
		{
			string folder = WorkPath.FolderBuild( WorkPathType.Regional, Convert.ToString( info["ServiceGate"] ), Convert.ToString( info["UpdateBuild"] ) );
			string marker = Path.Combine( folder, "StartUp.Run" );
			if ( File.Exists( marker ) ) {
				return false;
				}
			Directory.CreateDirectory( folder );
			File.WriteAllText( marker, DateTime.Now.ToString( "s" ) );
			return true;
		}
	}
}

// Replacement for the maker's Library.HtmlLaunchData: the page that launches a web application by
// posting fields to it.
using System.Net;
using System.Text;

namespace Library
{
	public static class HtmlLaunchData
	{
		/// <summary>
		/// An HTML page whose form posts every scalar field of data to url, submitted as soon as
		/// the page loads (a button does it when scripts are off).
		/// </summary>
		public static string POST(string url, Packet data)
		{
			StringBuilder page = new StringBuilder();
			page.Append("<!DOCTYPE html>\r\n<html>\r\n<head>\r\n<meta charset=\"utf-8\">\r\n<title>Launch</title>\r\n</head>\r\n");
			page.Append("<body onload=\"document.forms[0].submit();\">\r\n");
			page.Append("<form method=\"post\" action=\"" + WebUtility.HtmlEncode(url) + "\">\r\n");
			foreach (string key in data.ListValue()) {
				page.Append("<input type=\"hidden\" name=\"" + WebUtility.HtmlEncode(key) + "\" value=\"" + WebUtility.HtmlEncode(data.GetString(key)) + "\">\r\n");
			}
			page.Append("<noscript><input type=\"submit\" value=\"Continue\"></noscript>\r\n</form>\r\n</body>\r\n</html>\r\n");
			return page.ToString();
		}
	}
}

// Replacement of the Library MyConvert: null-tolerant conversions from object.
namespace Library
{
	public static class MyConvert
	{
		public static string ToString(object value) { return Packet.ToStr(value); }
		public static decimal ToDecimal(object value) { return Packet.ToDec(value); }
	}
}

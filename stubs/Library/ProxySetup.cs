// Replacement of the Library ProxySetup: internet proxy settings, passed through to the service
// calls, which this build does not make; it holds nothing.
namespace Library
{
	public class ProxySetup
	{
		public ProxySetup() { }
	}
}

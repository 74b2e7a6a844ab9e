// Replacement of the Library ProxyMode: where calculations, prints and profiles come from.
namespace Library
{
	public enum ProxyMode { None, Program, Server, Remote, Service }
}

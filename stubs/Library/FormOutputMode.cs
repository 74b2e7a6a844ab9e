// Replacement of the maker's Library.FormOutputMode (as the form and the canvas use it).

namespace Library
{
	public enum FormOutputMode { ModalDLL }
}

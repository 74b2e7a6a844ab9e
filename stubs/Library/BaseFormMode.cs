// Replacement of the maker's Library.BaseFormMode (how BaseFormLoad shows a form); BaseFormLoad is a stand-in.
namespace Library
{
	public enum BaseFormMode { Modal }
}

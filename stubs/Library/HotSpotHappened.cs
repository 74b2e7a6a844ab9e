// Replacement of the maker's Library.HotSpotHappened (as the form and the canvas use it).

namespace Library
{
	/// <summary>Type of CtrlPreview.HotSpot (source comment: "HotSpotHappened interface").</summary>
	public delegate void HotSpotHappened(object tag);
}

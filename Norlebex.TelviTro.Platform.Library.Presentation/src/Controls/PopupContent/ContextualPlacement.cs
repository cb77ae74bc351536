namespace Norlebex.TelviTro.Platform.Library.Presentation.Controls.PopupContent
{
	/// <summary>
	///     The relation of the popup to the target UI Element.
	/// </summary>
	public enum ContextualPlacement
	{
		/// <summary>
		///     At the bottom center of the target.
		/// </summary>
		Bottom,

		/// <summary>
		///     At the bottom left of the target.
		/// </summary>
		BottomLeft,

		/// <summary>
		///     At the bottom right of the target.
		/// </summary>
		BottomRight,

		/// <summary>
		///     The right center of the target.
		/// </summary>
		Right,

		/// <summary>
		///     The right top of the target.
		/// </summary>
		RightTop,

		/// <summary>
		///     The right bottom of the target.
		/// </summary>
		RightBottom,

		/// <summary>
		///     At the left center of the target.
		/// </summary>
		Left,

		/// <summary>
		///     At the left top of the target.
		/// </summary>
		LeftTop,

		/// <summary>
		///     At the left bottom.
		/// </summary>
		LeftBottom,

		/// <summary>
		///     At the top center of the target.
		/// </summary>
		Top,

		/// <summary>
		///     At the top left of the target.
		/// </summary>
		TopLeft,

		/// <summary>
		///     At the top right of the target.
		/// </summary>
		TopRight
	}
}

namespace AnimationOrTween
{
	/// <summary>
	/// Play the specified target animation on click
	/// </summary>

	public enum Trigger
	{
		/// <summary>
		/// True/False variants fire only on that hover or press state.
		/// </summary>
		OnClick,
		OnHover,
		OnPress,
		OnHoverTrue,
		OnHoverFalse,
		OnPressTrue,
		OnPressFalse,
	}
}

namespace AnimationOrTween
{
	/// <summary>
	/// Whether the animation will blend forwards or backwards.
	/// </summary>

	public enum Direction
	{
		/// <summary>
		/// Toggle is 0, between the reverse and forward signs.
		/// </summary>
		Reverse = -1,
		Toggle = 0,
		Forward = 1,
	}
}

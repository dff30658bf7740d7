namespace AnimationOrTween
{
	/// <summary>
	/// Specifies what to do after enabling an object.
	/// </summary>

	public enum EnableCondition
	{
		/// <summary>
		/// DoNothing leaves a newly enabled object idle; EnableThenPlay starts playback too.
		/// </summary>
		DoNothing,
		EnableThenPlay,
	}
}

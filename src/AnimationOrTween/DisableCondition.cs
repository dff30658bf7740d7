namespace AnimationOrTween
{
	/// <summary>
	/// Specifies what to do after disabling an object.
	/// </summary>

	public enum DisableCondition
	{
		/// <summary>
		/// Signs match Direction, so reverse is -1 and forward is 1.
		/// </summary>
		DisableAfterReverse = -1,
		DoNotDisable = 0,
		DisableAfterForward = 1,
	}
}

namespace AnimationOrTween
{
	/// <summary>
	/// Simple enum used to easily specify play direction.
	/// </summary>
	public enum Direction { Reverse = -1, Toggle = 0, Forward = 1, }

	/// <summary>
	/// What to do when the object gets enabled.
	/// </summary>
	public enum EnableCondition { DoNothing = 0, EnableThenPlay, IgnoreDisabledState, }

	/// <summary>
	/// What to do when the object gets disabled.
	/// </summary>
	public enum DisableCondition { DisableAfterReverse = -1, DoNotDisable = 0, DisableAfterForward = 1, }
}

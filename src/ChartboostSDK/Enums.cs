namespace ChartboostSDK {
	public enum CBClickError {
		UriInvalid,             /* Invalid URI */
		UriUnrecognized,        /* iOS did not recognize URI type */
		AgeGateFailure,         /* Age gate failed */
		Internal                /* Internal error */
	};

	public enum CBLevelType {
		/// <summary>
		/// Numbering starts at 1, so 0 is not a defined member; the later members follow as 2 to 5.
		/// </summary>
		HIGHEST_LEVEL_REACHED = 1,
		CURRENT_AREA,
		CHARACTER_LEVEL,
		OTHER_SEQUENTIAL,
		OTHER_NONSEQUENTIAL
	};
	
	public enum CBStatusBarBehavior {
		/// <summary>
		/// Values are explicit, so their order in the source does not change them.
		/// </summary>
		Ignore = 0,   /* Ignore status bar, but keep status bar layout stable */
		RespectButtons = 1,   /* Position our view controls above status bar */
		Respect = 2	  /* Position our controls and hide status bar */
	};
}

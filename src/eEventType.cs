public enum eEventType
{
    /// <summary>
    /// NONE is 0, so an unset event type reads as none.
    /// </summary>
    NONE = 0,
    SWAP_TOWER,
    DIALOG_END,
    UNIT_DEATH,
    WAVE_COMPLETE,
    VICTORY,
    DEFEAT,

    /// <summary>
    /// Values from 10000 up; new types go before SITE_MAX to stay within 11999.
    /// </summary>
    ZENDEVEX_USER_UPDATED = 10000,
    ZENDEVEX_TOP_USERS,
    ZENDEVEX_TOP_USERS_PROFILE,
    ZENDEVEX_USER_ACHIEVEMENTS,

    WAVE_START,

    SITE_MAX = 11999
};

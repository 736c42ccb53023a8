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
    DEFEAT
};

/// <summary>
/// Chooses between a fixed amount and a percentage-based one.
/// </summary>
public enum TDValue
{
	fix,
	percentual
}

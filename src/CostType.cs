/// <summary>
/// Marks a cost value as either an integer or a floating-point number.
/// </summary>
public enum CostType
{
	intValue,
	floatValue
}

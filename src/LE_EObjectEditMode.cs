/// <summary>
/// Object edit modes, where NO_EDIT is 0, followed by move, rotate and scale.
/// </summary>
public enum LE_EObjectEditMode
{
	NO_EDIT = 0,
	MOVE, 
	ROTATE, 
	SCALE
}

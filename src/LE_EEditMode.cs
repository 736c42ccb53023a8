/// <summary>
/// Selects whether the editor is working on terrain, on objects, or on neither.
/// </summary>
public enum LE_EEditMode
{
	TERRAIN,
	OBJECT,
	NONE
}

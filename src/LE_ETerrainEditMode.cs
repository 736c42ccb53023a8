/// <summary>
/// Terrain editing operations: raising, setting or smoothing height, or painting textures.
/// </summary>
public enum LE_ETerrainEditMode
{
	CHANGE_HEIGHT,
	CHANGE_HEIGHT_TO_TARGET_VALUE,
	SMOOTH_HEIGHT,
	DRAW_TEXTURE
}

using UnityEngine;

/// <summary>
/// The terrain textures the editor offers, with their tile sizes and offsets; the three arrays run
/// in parallel. Levels store indices into them, so the editor and the game share one config.
/// </summary>
public class LE_TerrainTextureConfig : ScriptableObject
{
    public Texture2D[] TERRAIN_TEXTURES = new Texture2D[0];
    public Vector2[] TERRAIN_TEXTURE_SIZES = new Vector2[0];
    public Vector2[] TERRAIN_TEXTURE_OFFSETS = new Vector2[0];
}

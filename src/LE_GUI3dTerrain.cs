using UnityEngine;

/// <summary>
/// The terrain edit mode's handler: the brush settings of the terrain tab and the terrain they are
/// used on. No terrain manager means that there is no terrain yet.
/// </summary>
public class LE_GUI3dTerrain : LE_GUI3dBase
{
	private Projector m_brushProjector;
	private Texture2D m_brushAlphaTexture;
	private LE_TerrainManager m_terrainManager;
	private int m_selectedSplatPrototype = 0;

	public override LE_EEditMode ActiveEditMode
	{
		get { return LE_EEditMode.TERRAIN; }
	}

	/// <summary>
	/// Shows the brush on the terrain under the cursor.
	/// </summary>
	public Projector BrushProjector
	{
		set { m_brushProjector = value; }
	}

	public Texture2D BrushAlphaTexture
	{
		set { m_brushAlphaTexture = value; }
	}

	public LE_TerrainManager TerrainManager
	{
		get { return m_terrainManager; }
		set { m_terrainManager = value; }
	}

	/// <summary>
	/// Brush size relative to the terrain, 0.002 to 1.
	/// </summary>
	public float Size { get; set; } = 0.1f;

	/// <summary>
	/// Positive raises and negative lowers; the magnitude is 0.002 to 1.
	/// </summary>
	public float Amount { get; set; } = 0.1f;

	/// <summary>
	/// Height or texture weight that the brush paints towards, 0 to 1.
	/// </summary>
	public float TargetRelativeValue { get; set; } = 0.5f;

	public bool IsDirectedSmooth { get; set; }

	/// <summary>
	/// Direction of the directed smoothing in degrees.
	/// </summary>
	public float DirectedSmoothAngle { get; set; }

	/// <summary>
	/// Index of the splat layer that the texture brush paints.
	/// </summary>
	public int SelectedSplatPrototype
	{
		set { m_selectedSplatPrototype = value; }
	}

	public LE_ETerrainEditMode EditMode { get; set; }

	public void HideCursor()
	{
		if (m_brushProjector != null)
		{
			m_brushProjector.enabled = false;
		}
	}
}

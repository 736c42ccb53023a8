using UnityEngine;

/// <summary>
/// The terrain edit mode's handler: the brush settings of the terrain tab and the terrain they are
/// used on. No terrain manager means that there is no terrain yet. While the cursor is over the
/// terrain the brush projector follows it, and while the cursor action is held the brush edits the
/// terrain under it in the edit mode, every frame.
/// </summary>
public class LE_GUI3dTerrain : LE_GUI3dBase
{
	/// <summary>
	/// Smoothing and texture painting change a value this many times faster per Amount than the
	/// height tools, which change the height by Amount (relative to the terrain height) per second.
	/// </summary>
	private const float BLEND_SPEED = 10f;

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

	private void Update()
	{
		RaycastHit hit;
		if (!IsInteractable || m_terrainManager == null || !RaycastTerrain(out hit))
		{
			HideCursor();
			return;
		}

		// the brush covers Size of the terrain's larger side
		TerrainData data = m_terrainManager.TerrainData;
		float radius = Size * Mathf.Max(data.size.x, data.size.z) * 0.5f;
		if (m_brushProjector != null)
		{
			m_brushProjector.enabled = true;
			m_brushProjector.orthographicSize = radius;
			m_brushProjector.transform.position = hit.point + Vector3.up * data.size.y;
		}

		if (m_isCursorAction)
		{
			Vector3 relative = hit.point - hit.collider.transform.position;
			Rect brushRect = new Rect(
				(relative.x - radius) / data.size.x,
				(relative.z - radius) / data.size.z,
				2f * radius / data.size.x,
				2f * radius / data.size.z);
			float amount = Mathf.Abs(Amount) * Time.deltaTime;
			switch (EditMode)
			{
				case LE_ETerrainEditMode.CHANGE_HEIGHT:
					m_terrainManager.ChangeHeight(m_brushAlphaTexture, brushRect, Amount * Time.deltaTime);
					break;
				case LE_ETerrainEditMode.CHANGE_HEIGHT_TO_TARGET_VALUE:
					m_terrainManager.ChangeHeightToTarget(m_brushAlphaTexture, brushRect, amount, TargetRelativeValue);
					break;
				case LE_ETerrainEditMode.SMOOTH_HEIGHT:
					m_terrainManager.SmoothHeight(m_brushAlphaTexture, brushRect, amount * BLEND_SPEED, IsDirectedSmooth, DirectedSmoothAngle);
					break;
				case LE_ETerrainEditMode.DRAW_TEXTURE:
					m_terrainManager.PaintTexture(m_brushAlphaTexture, brushRect, amount * BLEND_SPEED, TargetRelativeValue, m_selectedSplatPrototype);
					break;
			}
			LE_EventInterface.LevelDataChanged(this);
		}
	}

	/// <summary>
	/// Casts the ray under the cursor; true if the first thing it hits is this terrain.
	/// </summary>
	private bool RaycastTerrain(out RaycastHit p_hit)
	{
		Ray ray = Camera.main.ScreenPointToRay(m_cursorScreenCoords);
		if (Physics.Raycast(ray, out p_hit))
		{
			TerrainCollider terrainCollider = p_hit.collider as TerrainCollider;
			return terrainCollider != null && terrainCollider.terrainData == m_terrainManager.TerrainData;
		}
		return false;
	}
}

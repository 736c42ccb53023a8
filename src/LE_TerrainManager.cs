using UnityEngine;

/// <summary>
/// Holds the terrain data that the terrain tools edit, and does their edits. A brush is given as a
/// texture, whose alpha scales the edit, and a rect in coordinates relative to the terrain (0 to 1
/// along x and z) that the texture is stretched over.
/// </summary>
public class LE_TerrainManager
{
	private delegate float HeightFunction(float[,] p_heights, int p_x, int p_y, float p_alpha);

	private TerrainData m_terrainData;

	public LE_TerrainManager(TerrainData p_terrainData)
	{
		m_terrainData = p_terrainData;
	}

	public TerrainData TerrainData
	{
		get { return m_terrainData; }
	}

	/// <summary>
	/// Creates a game object named "Terrain" with a Terrain and a TerrainCollider for the data,
	/// centred on the world origin, where the editor's camera looks.
	/// </summary>
	public static GameObject CreateTerrain(TerrainData p_terrainData)
	{
		GameObject terrain = Terrain.CreateTerrainGameObject(p_terrainData);
		terrain.name = "Terrain";
		terrain.transform.position = new Vector3(-p_terrainData.size.x * 0.5f, 0, -p_terrainData.size.z * 0.5f);
		return terrain;
	}

	/// <summary>
	/// Raises the heights under the brush by p_delta (relative to the terrain height), or lowers
	/// them for a negative delta.
	/// </summary>
	public void ChangeHeight(Texture2D p_brush, Rect p_brushRect, float p_delta)
	{
		ApplyToHeights(p_brush, p_brushRect, 0, delegate(float[,] p_heights, int p_x, int p_y, float p_alpha)
		{
			return p_heights[p_y, p_x] + p_delta * p_alpha;
		});
	}

	/// <summary>
	/// Moves the heights under the brush towards the relative target height by at most p_step.
	/// </summary>
	public void ChangeHeightToTarget(Texture2D p_brush, Rect p_brushRect, float p_step, float p_target)
	{
		ApplyToHeights(p_brush, p_brushRect, 0, delegate(float[,] p_heights, int p_x, int p_y, float p_alpha)
		{
			return Mathf.MoveTowards(p_heights[p_y, p_x], p_target, p_step * p_alpha);
		});
	}

	/// <summary>
	/// Blends the heights under the brush by the fraction p_strength towards the average of their
	/// neighbours: all eight, or when directed only the two along the angle (degrees, 0 is +x and
	/// 90 is +z), which evens slopes along that direction and keeps them across it.
	/// </summary>
	public void SmoothHeight(Texture2D p_brush, Rect p_brushRect, float p_strength, bool p_isDirected, float p_angle)
	{
		float dx = Mathf.Cos(p_angle * Mathf.Deg2Rad);
		float dy = Mathf.Sin(p_angle * Mathf.Deg2Rad);
		ApplyToHeights(p_brush, p_brushRect, 1, delegate(float[,] p_heights, int p_x, int p_y, float p_alpha)
		{
			float average;
			if (p_isDirected)
			{
				average = (Sample(p_heights, p_x - dx, p_y - dy) + p_heights[p_y, p_x] + Sample(p_heights, p_x + dx, p_y + dy)) / 3f;
			}
			else
			{
				float sum = 0;
				int count = 0;
				for (int y = Mathf.Max(0, p_y - 1); y <= Mathf.Min(p_heights.GetLength(0) - 1, p_y + 1); y++)
				{
					for (int x = Mathf.Max(0, p_x - 1); x <= Mathf.Min(p_heights.GetLength(1) - 1, p_x + 1); x++)
					{
						sum += p_heights[y, x];
						count++;
					}
				}
				average = sum / count;
			}
			return Mathf.Lerp(p_heights[p_y, p_x], average, Mathf.Min(1f, p_strength * p_alpha));
		});
	}

	/// <summary>
	/// Moves the weight of the splat layer under the brush towards p_target by at most p_step; the
	/// other layers share the rest in their old proportions (equally if they had none). A terrain
	/// with a single layer stays as it is.
	/// </summary>
	public void PaintTexture(Texture2D p_brush, Rect p_brushRect, float p_step, float p_target, int p_splatPrototype)
	{
		int layers = m_terrainData.alphamapLayers;
		int res = m_terrainData.alphamapResolution;
		if (layers < 2 || p_splatPrototype < 0 || p_splatPrototype >= layers)
		{
			return;
		}
		// alphamap texel i covers [i, i+1] / res, so its centre is at (i + 0.5) / res
		int xMin = Mathf.Max(0, Mathf.CeilToInt(p_brushRect.xMin * res - 0.5f));
		int xMax = Mathf.Min(res - 1, Mathf.FloorToInt(p_brushRect.xMax * res - 0.5f));
		int yMin = Mathf.Max(0, Mathf.CeilToInt(p_brushRect.yMin * res - 0.5f));
		int yMax = Mathf.Min(res - 1, Mathf.FloorToInt(p_brushRect.yMax * res - 0.5f));
		if (xMax < xMin || yMax < yMin)
		{
			return;
		}
		float[,,] maps = m_terrainData.GetAlphamaps(xMin, yMin, xMax - xMin + 1, yMax - yMin + 1);
		for (int y = yMin; y <= yMax; y++)
		{
			for (int x = xMin; x <= xMax; x++)
			{
				float alpha = BrushAlpha(p_brush, p_brushRect, (x + 0.5f) / res, (y + 0.5f) / res);
				if (alpha <= 0)
				{
					continue;
				}
				int i = x - xMin, j = y - yMin;
				float oldWeight = maps[j, i, p_splatPrototype];
				float newWeight = Mathf.MoveTowards(oldWeight, p_target, p_step * alpha);
				float oldRest = 1f - oldWeight;
				for (int l = 0; l < layers; l++)
				{
					if (l != p_splatPrototype)
					{
						maps[j, i, l] = oldRest > 0.0001f ? maps[j, i, l] * (1f - newWeight) / oldRest : (1f - newWeight) / (layers - 1);
					}
				}
				maps[j, i, p_splatPrototype] = newWeight;
			}
		}
		m_terrainData.SetAlphamaps(xMin, yMin, maps);
	}

	/// <summary>
	/// Sets each height under the brush (heightmap point i lies at i / (resolution - 1)) to the
	/// function's result. The function reads the heights as they were before this edit, in a block
	/// that reaches p_margin points beyond the brush where the terrain allows.
	/// </summary>
	private void ApplyToHeights(Texture2D p_brush, Rect p_brushRect, int p_margin, HeightFunction p_function)
	{
		int n = m_terrainData.heightmapResolution - 1;
		int xMin = Mathf.Max(0, Mathf.CeilToInt(p_brushRect.xMin * n));
		int xMax = Mathf.Min(n, Mathf.FloorToInt(p_brushRect.xMax * n));
		int yMin = Mathf.Max(0, Mathf.CeilToInt(p_brushRect.yMin * n));
		int yMax = Mathf.Min(n, Mathf.FloorToInt(p_brushRect.yMax * n));
		if (xMax < xMin || yMax < yMin)
		{
			return;
		}
		int readXMin = Mathf.Max(0, xMin - p_margin);
		int readYMin = Mathf.Max(0, yMin - p_margin);
		int readXMax = Mathf.Min(n, xMax + p_margin);
		int readYMax = Mathf.Min(n, yMax + p_margin);
		float[,] heights = m_terrainData.GetHeights(readXMin, readYMin, readXMax - readXMin + 1, readYMax - readYMin + 1);
		float[,] newHeights = (float[,])heights.Clone();
		for (int y = yMin; y <= yMax; y++)
		{
			for (int x = xMin; x <= xMax; x++)
			{
				float alpha = BrushAlpha(p_brush, p_brushRect, (float)x / n, (float)y / n);
				if (alpha > 0)
				{
					newHeights[y - readYMin, x - readXMin] = p_function(heights, x - readXMin, y - readYMin, alpha);
				}
			}
		}
		m_terrainData.SetHeights(readXMin, readYMin, newHeights);
	}

	/// <summary>
	/// The brush texture's alpha at a relative terrain position, 0 outside the brush rect.
	/// </summary>
	private static float BrushAlpha(Texture2D p_brush, Rect p_brushRect, float p_x, float p_y)
	{
		float u = (p_x - p_brushRect.xMin) / p_brushRect.width;
		float v = (p_y - p_brushRect.yMin) / p_brushRect.height;
		if (u < 0 || u > 1 || v < 0 || v > 1)
		{
			return 0;
		}
		return p_brush.GetPixel(Mathf.RoundToInt(u * (p_brush.width - 1)), Mathf.RoundToInt(v * (p_brush.height - 1))).a;
	}

	/// <summary>
	/// The bilinear height at a fractional point of the block, clamped to the block.
	/// </summary>
	private static float Sample(float[,] p_heights, float p_x, float p_y)
	{
		p_x = Mathf.Clamp(p_x, 0, p_heights.GetLength(1) - 1);
		p_y = Mathf.Clamp(p_y, 0, p_heights.GetLength(0) - 1);
		int x0 = (int)p_x;
		int y0 = (int)p_y;
		int x1 = Mathf.Min(x0 + 1, p_heights.GetLength(1) - 1);
		int y1 = Mathf.Min(y0 + 1, p_heights.GetLength(0) - 1);
		float tx = p_x - x0, ty = p_y - y0;
		float h0 = Mathf.Lerp(p_heights[y0, x0], p_heights[y0, x1], tx);
		float h1 = Mathf.Lerp(p_heights[y1, x0], p_heights[y1, x1], tx);
		return Mathf.Lerp(h0, h1, ty);
	}
}

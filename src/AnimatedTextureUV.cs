/*
 * Plays a sprite-sheet animation by moving and scaling the main texture each frame across a grid
 * of uvAnimationTileX by uvAnimationTileY tiles.
 */
using UnityEngine;

public class AnimatedTextureUV : MonoBehaviour {
	public int uvAnimationTileX = 24;
	public int uvAnimationTileY = 1;
	public float framesPerSecond = 10.0f;
	// Update is called once per frame
	void Update () {
		int index = (int)(Time.time * framesPerSecond);
		// Wraps the frame count into the grid. For example, 24 by 1 tiles at 10 fps at 3.5 seconds
		// gives 35, which wraps to 11.
		index = index % (uvAnimationTileX * uvAnimationTileY);
		
		// Size of every tile
		Vector2 size = new Vector2 (1.0f / uvAnimationTileX, 1.0f / uvAnimationTileY);
		
		int uIndex = index % uvAnimationTileX;
		int vIndex = index / uvAnimationTileX;

		// Rows are counted from the top down, because V grows upward.
		Vector2 offset = new Vector2 (uIndex * size.x, 1.0f - size.y - vIndex * size.y);
		GetComponent<Renderer>().material.SetTextureOffset ("_MainTex", offset);
		GetComponent<Renderer>().material.SetTextureScale ("_MainTex", size);
	}
}

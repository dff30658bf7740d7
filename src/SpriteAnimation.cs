/*
 * Plays a sprite sheet by setting the material's _MainTex offset and scale to one tile. The tile
 * is picked from elapsed time at framesPerSecond and loops over all tiles.
 */
using System;
using UnityEngine;

[Serializable]
public class SpriteAnimation : MonoBehaviour
{
	public int uvAnimationTileX;
	public int uvAnimationTileY;
	public float framesPerSecond;
    public SpriteAnimation()
    {
        this.uvAnimationTileX = 4;
        this.uvAnimationTileY = 1;
        this.framesPerSecond = 10f;
    }
    public void Update()
    {
        int index = (int) (Time.time * this.framesPerSecond);
        index %= this.uvAnimationTileX * this.uvAnimationTileY;
        Vector2 size = new Vector2(1f / this.uvAnimationTileX, 1f / this.uvAnimationTileY);
        int uIndex = index % this.uvAnimationTileX;
        int vIndex = index / this.uvAnimationTileX;
        // Rows count down from the top: with 4x2 tiles, index 5 gives column 1 and row 1, so the
        // offset is u 0.25 and v 1 - 0.5 - 0.5 = 0.
        Vector2 offset = new Vector2(uIndex * size.x, 1f - size.y - (vIndex * size.y));
        this.renderer.material.SetTextureOffset("_MainTex", offset);
        this.renderer.material.SetTextureScale("_MainTex", size);
    }
}

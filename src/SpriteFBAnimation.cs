/*
 * Plays a sprite sheet forward and then backward. The tile index moves one place each time the
 * time-based frame number changes, and that tile's offset and scale go to the material's _MainTex.
 */
using System;
using UnityEngine;

[Serializable]
public class SpriteFBAnimation : MonoBehaviour
{
    public int uvAnimationTileX;
    public int uvAnimationTileY;
    public float framesPerSecond;
    private int direction;
    private int lastIndex;
    private int xIndex;
    public SpriteFBAnimation()
    {
        this.uvAnimationTileX = 4;
        this.uvAnimationTileY = 1;
        this.framesPerSecond = 10f;
        this.direction = 1;
        this.lastIndex = -1;
        // xIndex starts at -1, so the first frame change moves it to tile 0.
        this.xIndex = -1;
    }
    public void Update()
    {
        int index = (int) (Time.time * this.framesPerSecond);
        index %= this.uvAnimationTileX * this.uvAnimationTileY;
        if (this.lastIndex != index)
        {
            this.lastIndex = index;
            if (this.direction > 0)
            {
                this.xIndex++;
                // With 4x1 tiles the index runs 0,1,2,3,2,1,0,1 and so on, turning at the last
                // tile and again at 0.
                if (this.xIndex == ((this.uvAnimationTileX * this.uvAnimationTileY) - 1))
                {
                    this.direction = -1;
                }
            }
            else
            {
                this.xIndex--;
                if (this.xIndex == 0)
                {
                    this.direction = 1;
                }
            }
        }
        // Tile placement matches SpriteAnimation: the column comes from the remainder, the row
        // from the quotient, and rows count from the top.
        Vector2 size = new Vector2(1f / this.uvAnimationTileX, 1f / this.uvAnimationTileY);
        int uIndex = this.xIndex % this.uvAnimationTileX;
        int vIndex = this.xIndex / this.uvAnimationTileX;
        Vector2 offset = new Vector2(uIndex * size.x, 1f - size.y - (vIndex * size.y));
        this.renderer.material.SetTextureOffset("_MainTex", offset);
        this.renderer.material.SetTextureScale("_MainTex", size);
    }
}

/*
 * Holds one tile's side and top skybox textures, which SkyBoxTile reads when the tile is near the
 * view.
 */
using UnityEngine;

public class SkyBoxColorTint : MonoBehaviour {
	public Texture2D SkyboxTex;
	public Texture2D SkyboxTopTex;
}

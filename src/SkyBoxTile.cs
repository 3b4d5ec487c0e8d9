/*
 * Builds a row of tile instances, two per prefab, and moves the row against the camera's x for a
 * parallax effect. The tiles on either side of x = 0 supply two texture sets to the skybox
 * material, and their distance sets the _Blend value between them. As the row scrolls, the front
 * tile moves to the back of the row.
 */
using UnityEngine;

public class SkyBoxTile : MonoBehaviour {
	public float MoveSpeed = 0.25f;
	
	public GameObject[] skyboxTiles;
	private GameObject[] skyboxTileInstances;
	public float offset;
	private GameObject cameraObj;
	
	public Material skyboxMat;
	
	[SerializeField] private Texture2D[] SkyboxTex = new Texture2D[2];
	[SerializeField] private Texture2D[] SkyboxTexTop = new Texture2D[2];
	
	[SerializeField]private float lerpVal;
	private int lerpDir = -1;

	private int shuffle = 1;

	void Start () {
		skyboxTileInstances = new GameObject[skyboxTiles.Length * 2];
		int j = 0;
		for(int i = 0; i < skyboxTiles.Length; i ++) {
			// Each instance is placed one offset to the right of the previous one in world x,
			// starting at local zero; three prefabs with offset 10 give positions 0, 10, … 50.
			skyboxTileInstances[j] = Instantiate(skyboxTiles[i], transform, false); 
			if(i == 0) {
				skyboxTileInstances[j].transform.localPosition = Vector3.zero;
			}
			else {
				Vector3 tileSpawn = skyboxTileInstances[j].transform.position;
				tileSpawn.x = skyboxTileInstances[j - 1].transform.position.x + offset;
				skyboxTileInstances[j].transform.position = tileSpawn;
			}
			j++;
			skyboxTileInstances[j] = Instantiate(skyboxTiles[i], transform, false); 
			if(j == 0) {
				skyboxTileInstances[j].transform.localPosition = Vector3.zero;
			}
			else {
				Vector3 tileSpawn = skyboxTileInstances[j].transform.position;
				tileSpawn.x = skyboxTileInstances[j - 1].transform.position.x + offset;
				skyboxTileInstances[j].transform.position = tileSpawn;
			}
			j++;
		}
		
		// The first recycle happens after the row has moved count − 2 tile widths; for example, 6
		// instances give 4 widths.
		shuffle = skyboxTileInstances.Length - 2;
		cameraObj = Camera.main.gameObject;
	}
	
	void Update () {
		// The row's x is −camera.x × MoveSpeed; a camera at 100 with speed 0.25 puts the row at
		// −25.
		Vector3 moveObj = new Vector3(-cameraObj.transform.position.x * MoveSpeed, transform.localPosition.y, transform.localPosition.z);
		transform.localPosition = moveObj;
	
		int checkUp = 0;
		for(int i = 0; i < skyboxTileInstances.Length; i ++) {
			// The tile's position relative to the parent of this object, found by adding the row's
			// x and the tile's local x.
			float currentSetVal = transform.localPosition.x + skyboxTileInstances[i].transform.localPosition.x;

			// A tile within one offset to the left of zero feeds the first texture set, which is
			// reassigned only when the texture changes so that SetTexture is not repeated every
			// frame.
			if(currentSetVal >= -offset && currentSetVal <= 0) {
				lerpVal = currentSetVal;
				if(SkyboxTex[0] != skyboxTileInstances[i].GetComponent<SkyBoxColorTint>().SkyboxTex) {
					SkyboxTex[0] = skyboxTileInstances[i].GetComponent<SkyBoxColorTint>().SkyboxTex;
					SkyboxTexTop[0] = skyboxTileInstances[i].GetComponent<SkyBoxColorTint>().SkyboxTopTex;
					skyboxMat.SetTexture("_FrontTex", SkyboxTex[0]);
					skyboxMat.SetTexture("_LeftTex", SkyboxTex[0]);
					skyboxMat.SetTexture("_RightTex", SkyboxTex[0]);
					skyboxMat.SetTexture("_UpTex", SkyboxTexTop[0]);
				}
				checkUp ++;
			}
			
			// A tile within one offset to the right of zero feeds the "2" texture slots; because
			// lerpVal is also set here, the last matching tile in array order decides the blend.
			if(currentSetVal >= 0 && currentSetVal <= offset) {
				if(SkyboxTex[1] != skyboxTileInstances[i].GetComponent<SkyBoxColorTint>().SkyboxTex) {
					SkyboxTex[1] = skyboxTileInstances[i].GetComponent<SkyBoxColorTint>().SkyboxTex;
					SkyboxTexTop[1] = skyboxTileInstances[i].GetComponent<SkyBoxColorTint>().SkyboxTopTex;
					skyboxMat.SetTexture("_FrontTex2", SkyboxTex[1]);
					skyboxMat.SetTexture("_LeftTex2", SkyboxTex[1]);
					skyboxMat.SetTexture("_RightTex2", SkyboxTex[1]);
					skyboxMat.SetTexture("_UpTex2", SkyboxTexTop[1]);
				}
				lerpVal = currentSetVal;
				checkUp ++;
			}
		}

		// Blend is |lerpVal| / offset, inverted because lerpDir stays −1; with offset 10 and
		// lerpVal 3, _Blend is 1 − 0.3 = 0.7.
		lerpVal = Mathf.Abs(lerpVal) / offset;
		lerpVal = lerpDir == 1 ? lerpVal : 1 - lerpVal;
		skyboxMat.SetFloat("_Blend", lerpVal);

		// Past shuffle tile widths, the array shifts by one, and its first entry moves to the end,
		// one offset beyond the entry before it. Shuffle then grows, so the next recycle comes one
		// width later.
		if(Mathf.Abs(moveObj.x) / offset > shuffle) {
			GameObject tempStore = skyboxTileInstances[0];
			for(int i = 0; i < skyboxTileInstances.Length - 1; i ++) {
				skyboxTileInstances[i] = skyboxTileInstances[i + 1];
			}
			skyboxTileInstances[skyboxTileInstances.Length - 1] = tempStore;
			moveObj = skyboxTileInstances[skyboxTileInstances.Length - 2].transform.localPosition;
			moveObj.x = moveObj.x + offset;
			skyboxTileInstances[skyboxTileInstances.Length - 1].transform.localPosition = moveObj;
			
			shuffle ++;
		}
	}
}

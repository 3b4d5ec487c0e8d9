using UnityEngine;


public class PFXStartLifeTimeModifiier : MonoBehaviour {
	[System.Serializable]
	public class PFXModification {
		public ParticleSystem PFX;
		public float startSize;
		
		[HideInInspector]
		public float defaultSize;
	}
	[SerializeField]
	PFXModification[] myPFX;
	// Use this for initialization
	void Start () {
		//Destrying this script if we have a PlayerObject
		if (GetComponentInParent<PlayerObject>() != null) {
			Destroy(this);
			return;
		}
		for(int i =0; i< myPFX.Length; i++){
			// The inspector startSize is captured once as the base size.
			myPFX[i].defaultSize = myPFX[i].startSize;
		}

	}
	
	// Update is called once per frame
	void Update () {
		if (GetComponentInParent<PlayerObject>() != null) {
			return;
		}

		for(int i =0; i< myPFX.Length; i++){
			// Uses half the parent's x scale. A parent scale of 2 keeps the base size, and 4
			// doubles it.
			myPFX[i].PFX.startSize = myPFX[i].defaultSize * ((transform.parent.lossyScale.x) / 2);
		}
	}
}

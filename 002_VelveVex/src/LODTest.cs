using UnityEngine;

public class LODTest : MonoBehaviour {
	[SerializeField]
	public int LOD_VALUE = 300;
	private int Save_LOD_Value;
	
	// Use this for initialization
	void Start () {
		Shader.globalMaximumLOD = LOD_VALUE;
		Save_LOD_Value = LOD_VALUE;
	}
	
	// Update is called once per frame
	void Update () {
		// Save_LOD_Value is only set in Start, so any change reapplies the limit every frame.
		if ( Save_LOD_Value != LOD_VALUE ) {
			Shader.globalMaximumLOD = LOD_VALUE;
		}
	}
}

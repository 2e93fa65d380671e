using UnityEngine;

public class IconRotator : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
		Vector3 newPos;
		newPos.x = 0;
		// Bobs ±0.25 around a height of 1. One full cycle takes about 3.14 seconds.
		newPos.y = Mathf.Sin(2.0f * Time.time) / 4.0f;
		newPos.z = 0;
		
		transform.localPosition =  newPos + new Vector3(0, 1.0f, 0);
	}
}

using UnityEngine;

public class WinTrigger : MonoBehaviour {
	
	public PlayerController playerController;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnTriggerEnter(Collider other){
		
		if(other.tag == "Player")
		{
			// A win needs at least one carried item and a table already collected.
			if(playerController.objectDetector.objectsCarrying != 0){
				if(playerController.hasPickedUpFirstTable)
				playerController.WinGame();
			}
		}
	}
}

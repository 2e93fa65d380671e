/*
 * A pickup table. While the player stands in its trigger and presses E, it adds tipPerTable to the
 * tips, sets the stack upright, disables the player, and schedules one spawn per name in
 * tableItems, 0.2 seconds apart. Each spawn loads the named resource under holderObject and
 * updates the remaining count. After the last item it re-enables the player, and a second after
 * each spawn the first-table flag is set. hasBeenActivated limits all of this to once.
 */
using UnityEngine;

public class Table : MonoBehaviour {
	
	public PlayerController playerController;
	
	public int tipPerTable;
	
	// Items stack pil ground
	public Transform holderObject;
	public Transform spawnStackObject;
	public tk2dTextMesh spawnedItems;
	public bool hasBeenActivated = false;
	
	public string[] tableItems;
	
	int currentSpawned = 0;
	
	// read in Update, for the next physics step
	bool keyPressed = false;
	bool keyPressedThisStep = false;
	
	// Use this for initialization
	void Start () {
		spawnedItems.text = tableItems.Length + " Items Remaining";
	}
	
	// Update is called once per frame
	void Update () {
		if(Input.GetKeyDown(KeyCode.E))
			keyPressed = true;
	}
	
	void FixedUpdate () {
		// Clearing the flag after copying it makes each press count for one physics step only.
		keyPressedThisStep = keyPressed;
		keyPressed = false;
	}
	
	void SetupTable()
	{
		playerController.hasPickedUpFirstTable = true;
	}
	
	void SpawnTableItem(){
		
		GameObject newItem = (GameObject)Instantiate(Resources.Load (tableItems[currentSpawned]), spawnStackObject.position, spawnStackObject.rotation);
		newItem.transform.parent = holderObject;
		
		currentSpawned ++;
		spawnedItems.text = (tableItems.Length-currentSpawned) + " Items Remaining";
		
		if(currentSpawned >= tableItems.Length)
		{
			playerController.isDisabled = false;
		}
		
		Invoke ("SetupTable", 1.0f);
	}
	
	void OnTriggerStay(Collider other)
	{
		
		if(!hasBeenActivated){
			if(keyPressedThisStep)
			{
				if(other.transform.tag == "Player")
				{
				
					for(int i = 0; i < tableItems.Length; i++)
					{
						Invoke ("SpawnTableItem", i * 0.2f);
					}
					
					playerController.tipAmount += tipPerTable;
					
					// An AngleAxis of 0 degrees is the identity, so this sets the stack upright.
					playerController.rotateNode.localRotation = Quaternion.AngleAxis(0.0f, playerController.characterController.transform.forward);
					
					playerController.isDisabled = true;
					
					hasBeenActivated = true;
				}
			}
		}
	}
}

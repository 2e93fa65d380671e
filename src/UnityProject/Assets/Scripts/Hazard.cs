/*
 * A trigger obstacle. When the player enters, it slows time to 0.2, freezes player control and
 * mouse look, and rotates the body node about the player's right axis until ten alternating left
 * and right clicks are made. Update counts only a click on the button that tapMessage asks for, so
 * pressing the same button twice adds nothing. Finishing the sequence or leaving the trigger
 * restores the time scale, control and the saved body rotation, then destroys the hazard.
 */
using UnityEngine;

public class Hazard : MonoBehaviour {
	
	
	public PlayerController playerController;
	public MouseLook mouseLookAt;
	public tk2dTextMesh tapMessage;
	public float fallSpeed;
	
	private bool hasStarted = false;
	private int progressAmount = 0;
	private Quaternion initalQuat ;
	private float rotationAmount;
	
	private bool isCurrentLeft = true;
	
	// Use this for initialization
	void Start () {
		tapMessage.text = "Tap Left Mouse";
	}
	
	// Update is called once per frame
	void Update () {
		
		if(hasStarted)
		{
			if(Input.GetMouseButtonDown(0))
			{
				if(isCurrentLeft)
				{
					isCurrentLeft = !isCurrentLeft;
					progressAmount++;
					tapMessage.text = "Tap Right Mouse";	
				}
			}
			else if(Input.GetMouseButtonDown (1))
			{
				if(!isCurrentLeft)
				{
					isCurrentLeft = !isCurrentLeft;
					progressAmount++;
					tapMessage.text = "Tap Left Mouse";
				}
			}
			
			// Time.deltaTime is scaled by the 0.2 time scale, so the tipping runs at a fifth of
			// its normal rate while the sequence lasts.
			playerController.bodyNode.RotateAround(playerController.transform.right, -fallSpeed * Time.deltaTime);
			rotationAmount += -fallSpeed * Time.deltaTime;
			
			if(progressAmount >= 10)
			{
				progressAmount = 0;
				hasStarted = false;
				playerController.isDisabled = false;
				tapMessage.gameObject.SetActive(false);
				mouseLookAt.enabled = true;
				Time.timeScale = 1.0f;
				playerController.bodyNode.rotation = initalQuat;
				rotationAmount = 0.0f;
				Destroy (gameObject);
			}
		}
		
		
	}
	
	void OnTriggerEnter(Collider other)
	{
		if(other.tag == "Player")
		{		
			progressAmount = 0;
			hasStarted = true;
			isCurrentLeft = true;
			playerController.isDisabled = true;
			mouseLookAt.enabled = false;
			tapMessage.gameObject.SetActive(true);
			
			Time.timeScale = 0.2f;
			
			rotationAmount = 0.0f;
			// Saved before any tipping happens, so that both exit paths can put the body back to
			// this rotation.
			initalQuat = playerController.bodyNode.transform.rotation;
		}
	}
	
	void OnTriggerExit(Collider other)
	{
		if(other.tag == "Player")
		{
			progressAmount = 0;
			hasStarted = false;
			isCurrentLeft = true;
			playerController.isDisabled = false;
			mouseLookAt.enabled = true;
			tapMessage.gameObject.SetActive(false);
			
			Time.timeScale = 1.0f;
			
			playerController.bodyNode.rotation = initalQuat;
			rotationAmount = 0.0f;
			Destroy (gameObject);
		}
	}
}

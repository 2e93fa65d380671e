/*
 * Drives a balancing game. The player walks with the input axes while a carried stack, tracked by
 * rotateNode's z angle, drifts in a direction that flips at random intervals. The mouse buttons
 * lean the stack back, and a panic bar and camera offset are derived from the tilt. LoseGame runs
 * when the panic bar reaches 1 or when nothing is carried after the first table; WinTrigger calls
 * WinGame. Both end routines fill the finish screen, disable the CharacterController, stop the
 * music and release the cursor. Table and Hazard set isDisabled to pause all gameplay in Update.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour {
	
	public ObjectDetector objectDetector;
	public CharacterController characterController;
	public Camera characterCamera;
	public Transform rotateNode;
	public Transform bodyNode;
	public Transform rightArm;
	public Transform leftArm;
	public MusicController musicController;
	
	// sounds
	public AudioSource[] soundPanic;
	public AudioSource[] soundPanicLarge;
	public AudioSource[] startSounds;
	public AudioSource gameWinSound;
	public AudioSource gameLoseSound;
	public AudioSource gameWin2Sound;
	public AudioSource gameLose2Sound;
	public AudioSource musicLoop;
	
	// Finish Screen
	public GameObject finishScreen;
	public tk2dTextMesh finishTitle;
	public tk2dTextMesh finishTips;
	public tk2dTextMesh finishItemsDrop;
	public tk2dTextMesh finishItemsCollected;
	public tk2dTextMesh finishFinalItems;
	
	// HUD
	public tk2dUIProgressBar panicBar;
	public tk2dTextMesh itemsHeld;
	
	// Items stack pil ground
	public Transform holderObject;
	public Transform spawnStackObject;
	
	public float playerSpeed;
	public float fallSpeed;
	/// <summary>
	/// While true, Update skips movement, tilt, panic and the lose checks.
	/// </summary>
	public bool isDisabled = false;
	
	public int tipAmount = 0;
	public int itemsDropped = 0;
	public int itemsCollected = 0;
	
	public bool hasPickedUpFirstTable = false;
	
	/// <summary>
	/// Axis input from the last active frame, with each component in -1..1. It also feeds the
	/// counter-lean amount.
	/// </summary>
	public Vector2 movementDelta;
	
	/// <summary>
	/// A signed copy of fallSpeed whose sign flips at random intervals, so the stack drifts one way
	/// and then the other.
	/// </summary>
	private float enviromentFallSpeed;
	
	/// <summary>
	/// Seconds until the next flip. Integer Random.Range(0, 2) yields only 0 or 1.
	/// </summary>
	private float angleTime;
	private float lastTime;
	
	/// <summary>
	/// Once set by either end routine, Update only refreshes the item counter.
	/// </summary>
	private bool hasFinishedGame = false;
	private bool didWinGame = false;
	
	private double lastSoundTime;
	
	private float lastPanicChange;
	private double lastPanicTime;
	
	// Use this for initialization
	void Start () {
		lastTime = Time.time;
		lastSoundTime = Time.time;
		lastPanicTime = Time.time;
		
		// start sound
		startSounds[Random.Range(0, startSounds.Length)].Play();
		
		angleTime = Random.Range (0, 2);
		enviromentFallSpeed = fallSpeed;
		
		// Locks the cursor so the mouse buttons can be used for play; both end routines unlock it.
		Screen.lockCursor = true;
	}
	
	public void LoseGame()
	{
		finishScreen.SetActive(true);
		finishTitle.text = "| Fired! |";
		finishTitle.color = Color.red;
		
		finishTips.text = "Tips: $"+tipAmount;
		finishItemsDrop.text = "Items Dropped: "+itemsDropped;
		finishItemsCollected.text = "Items Collected: "+itemsCollected;
		// On a loss, final items always reads 0, whereas WinGame reports the carried count.
		finishFinalItems.text = "Final Items: 0";
		
		characterController.enabled = false;
		Destroy (characterController.gameObject.GetComponent<Rigidbody>());
		
		hasFinishedGame = true;
		didWinGame = false;
		
		gameLoseSound.Play();
		
		gameLose2Sound.Play();
		musicLoop.Stop();
		
		Screen.lockCursor = false;
		
		musicController.enabled = false;
	}
	
	/// <summary>
	/// Does the same teardown as LoseGame but shows the win title and the actual carried count.
	/// </summary>
	public void WinGame()
	{
		finishScreen.SetActive(true);
		finishTitle.text = "| You Win! |";
		finishTitle.color = Color.blue;
		
		finishTips.text = "Tips: $"+tipAmount;
		finishItemsDrop.text = "Items Dropped: "+itemsDropped;
		finishItemsCollected.text = "Items Collected: "+itemsCollected;
		finishFinalItems.text = "Final Items: "+objectDetector.objectsCarrying;
		
		characterController.enabled = false;
		
		Destroy (characterController.gameObject.GetComponent<Rigidbody>());
		
		hasFinishedGame = true;
		didWinGame = true;
		
		gameWinSound.Play();
		gameWin2Sound.Play();
		musicLoop.Stop();
		
		Screen.lockCursor = false;
		
		musicController.enabled = false;
	}
	
	// Update is called once per frame
	void Update () {
		
		
		// Refreshed even after the game ends, so the HUD stays in step with objectDetector.
		itemsHeld.text = objectDetector.objectsCarrying+"";
		
		
		
		if(!hasFinishedGame)
		{
			if(!isDisabled)
			{
				// lose condition
				if(hasPickedUpFirstTable)
				{
					if(objectDetector.objectsCarrying <= 0)
					{
						LoseGame ();
					}
				}
				
				
				// movement
				movementDelta.x = Input.GetAxis ("Horizontal");
				movementDelta.y = Input.GetAxis ("Vertical");
				
				// A constant 15.4 units per second downward acts as gravity, because
				// CharacterController.Move applies none itself.
				characterController.Move(new Vector3(0.0f, -15.4f * Time.deltaTime, 0.0f));
				characterController.Move(transform.forward * playerSpeed * movementDelta.y * Time.deltaTime);
				characterController.Move(transform.right * playerSpeed * movementDelta.x * Time.deltaTime);
				
				// When the interval elapses, the drift reverses and a new interval of 0 or 1
				// second is drawn; an interval of 0 flips it again on the next frame.
				if(Time.time - lastTime >= angleTime)
				{
					lastTime = Time.time;
					angleTime = Random.Range (0, 2);
					
					enviromentFallSpeed *= -1.0f;
					
					
					
				}
				
				// eulerAngles.z lies in 0..360, so one lean reads 0..60 and the other reads
				// 300..360. Example: z 30 gives a panic of 0.5 and moves the camera to x -0.5; z
				// 330 gives (330-360)/-60 = 0.5 and moves it to x 0.5.
				if((rotateNode.transform.rotation.eulerAngles.z < 60.0f))
				{
					panicBar.Value = rotateNode.transform.rotation.eulerAngles.z / 60.0f;
					characterCamera.transform.localPosition = new Vector3(-panicBar.Value, characterCamera.transform.localPosition.y, characterCamera.transform.localPosition.z);
						
				}
				else if((rotateNode.transform.rotation.eulerAngles.z > 300.0f))
				{
					panicBar.Value = ((rotateNode.transform.rotation.eulerAngles.z - 360.0f) / -60.0f);
					characterCamera.transform.localPosition = new Vector3(panicBar.Value, characterCamera.transform.localPosition.y, characterCamera.transform.localPosition.z);
				}
				
				
				
				// Drift scales with the carried count at 0.25 per object and is zero when nothing
				// is carried. It doubles once the tilt is beyond 40 degrees of upright. Example: 4
				// objects with enviromentFallSpeed 10 give 10 degrees per second near upright and
				// 20 further out, plus a sideways move of 1% of that amount.
				if(rotateNode.transform.rotation.eulerAngles.z < 40.0f || rotateNode.transform.rotation.eulerAngles.z > 330.0f)
				{
					
					
					float fallAmount = Time.deltaTime * enviromentFallSpeed * (objectDetector.objectsCarrying * 0.25f);
					rotateNode.Rotate(characterController.transform.forward, fallAmount);
					characterController.Move(transform.right * fallAmount * 0.01f);
					
					
				}
				else if(rotateNode.transform.rotation.eulerAngles.z < 60.0f ||  rotateNode.transform.rotation.eulerAngles.z > 300.0f)
				{
					float fallAmount = Time.deltaTime * enviromentFallSpeed * (objectDetector.objectsCarrying * 0.25f);
					rotateNode.Rotate(characterController.transform.forward, fallAmount * 2);
					characterController.Move(transform.right * (fallAmount * 2) * 0.01f);
				}
				
				// lose game lol
				if(panicBar.Value >= 1)
				{
					LoseGame ();
				}
				
				
				// Left leans one way and right the other, only while something is carried. The
				// rotation is three times the amount, and the amount adds (vertical + horizontal)
				// × 0.075 per frame that is not scaled by time. Example: standing still with
				// fallSpeed 10 and 4 objects gives 30 degrees per second.
				if(Input.GetMouseButton(0) && objectDetector.objectsCarrying != 0)
				{	// fall left
					
					
					// Lean limits differ from the drift zones: the left lean works below 60 or
					// above 280, and the right lean works above 300 or below 80.
					if(rotateNode.transform.rotation.eulerAngles.z < 60.0f || rotateNode.transform.rotation.eulerAngles.z > 280.0f)
					{
					
						// fall left amount
						float fallAmount = Time.deltaTime * fallSpeed * (objectDetector.objectsCarrying * 0.25f) + (movementDelta.y + movementDelta.x) * 0.5f * 0.15f;
						rotateNode.Rotate(characterController.transform.forward, fallAmount * 3.0f);
						characterController.Move(transform.right * (fallAmount) * 0.01f);
					}
					
				}
				else if(Input.GetMouseButton(1) && objectDetector.objectsCarrying != 0)
				{ // fall right
					
					if((rotateNode.transform.rotation.eulerAngles.z > 300.0f || rotateNode.transform.rotation.eulerAngles.z < 80.0f))
					{
						float fallAmount = Time.deltaTime * fallSpeed * (objectDetector.objectsCarrying * 0.25f) + (movementDelta.y + movementDelta.x) * 0.5f * 0.15f;
						rotateNode.Rotate(characterController.transform.forward, -fallAmount * 3.0f);
						characterController.Move(transform.right * -(fallAmount) * 0.01f);
					}
				}
				
				
				// The arms sway with a sine of game time, ±6 degrees for the left arm and ±8 for
				// the right, each about a different axis.
				leftArm.localRotation = Quaternion.AngleAxis(Mathf.Sin(Time.time) * 6.0f, characterController.transform.up);
				rightArm.localRotation = Quaternion.AngleAxis(Mathf.Sin(Time.time) * 8.0f, characterController.transform.right);
			}
		}
	}
}

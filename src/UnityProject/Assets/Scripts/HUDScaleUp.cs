/*
 * Animates this object's local scale from fromScale to toScale over timeToAnimate seconds. The
 * animation restarts each time the object is enabled, and the scale snaps to toScale on disable or
 * when time runs out.
 */
using UnityEngine;

public class HUDScaleUp : MonoBehaviour {

	public double timeToAnimate;
	public Vector3 fromScale;
	public Vector3 toScale;
	public bool isFinished = false;

	private double lastTime;

	// Use this for initialization
	void Start () {
	
	}

	void OnEnable()
	{
		isFinished = false;
		lastTime = Time.time;
		transform.localScale = fromScale;
	}

	void OnDisable()
	{
		isFinished = true;
		transform.localScale = toScale;
	}

	// Update is called once per frame
	void Update () {
	
		if(!isFinished)
		{
			if((Time.time - lastTime) < timeToAnimate)
			{
				// Example: timeToAnimate 0.5 with 0.25 s elapsed gives t 0.5, halfway between the
				// two scales.
				Vector3 currentScale = Vector3.Lerp(fromScale, toScale, (float)((Time.time - lastTime) / timeToAnimate));
				transform.localScale = currentScale;
			}
			else
			{
				isFinished = true;
				transform.localScale = toScale;
			}
		}
	}
}

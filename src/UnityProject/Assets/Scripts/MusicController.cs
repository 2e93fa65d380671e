using UnityEngine;

public class MusicController : MonoBehaviour {
	
	
	public AudioSource[] mainRiffs;
	
	private int currentPlaying = 0;
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
		if(!mainRiffs[currentPlaying].isPlaying)
		{
			// The integer overload picks any index below Length, so a riff can repeat. The array
			// needs at least one source.
			currentPlaying = Random.Range(0, mainRiffs.Length);
			mainRiffs[currentPlaying].Play();
		}
	}
}

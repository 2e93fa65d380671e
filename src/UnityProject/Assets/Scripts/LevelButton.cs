/*
 * A menu button that enlarges to 1.2 scale while a mouse ray from the main camera, within 20
 * units, hits this MenuButton-tagged object. A left click loads the scene named levelName.
 */
using UnityEngine;

public class LevelButton : MonoBehaviour {

	public string levelName;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		RaycastHit hit;
		
		if(Physics.Raycast(ray, out hit, 20.0f))
		{
			if(hit.transform.tag == "MenuButton" && hit.transform == transform)
			{
				if(Input.GetMouseButtonDown(0))
				{
					Application.LoadLevel(levelName);
				}
				transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
			}
			else
			{
				transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			}
		}
		else
		{
			transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		}
	}
}

/*
 * A menu button that hides currentMenu and shows newMenu on left click. It enlarges to 1.2 scale
 * while a mouse ray from the main camera, within 20 units, hits this MenuButton-tagged object.
 */
using UnityEngine;

public class GameObjectButton : MonoBehaviour {
	
	public GameObject currentMenu;
	public GameObject newMenu;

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
					// The menus are swapped in this order, so the old menu is off before the new
					// one appears.
					currentMenu.SetActive(false);
					newMenu.SetActive(true);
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

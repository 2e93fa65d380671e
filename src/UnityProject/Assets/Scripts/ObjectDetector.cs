/*
 * Counts pickup-tagged objects inside this trigger, parenting them to this object's parent while
 * inside and returning them to the World object on exit, tallying each move on the player
 * controller.
 */
using UnityEngine;

public class ObjectDetector : MonoBehaviour
{
    public int objectsCarrying;
    public PlayerController playerController;

    private void Start()
    {

    }

    private void Update()
    {
        
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.tag == "PickupObject")
        {
            other.transform.parent = GameObject.Find("World").transform;
            objectsCarrying -= 1;
            playerController.itemsDropped++;
        }

    }
    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "PickupObject")
        {
            // Sharing the carrier's parent makes the item follow it as it moves.
            other.transform.parent = transform.parent;
            objectsCarrying += 1;
            playerController.itemsCollected++;
        }
    }
}

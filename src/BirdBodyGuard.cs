using UnityEngine;
public class BirdBodyGuard : MonoBehaviour {
	
	void Start () {
	
	}
	
	void Update () {
	
	}
	//Called when a collision is detected
	void OnTriggerEnter(Collider other)
	{
		// All trigger handling is routed to the shared GameModel, keyed on the other collider's
		// tag.
		GameModel.getInstance().BirdCollided(other);
	}
}

using UnityEngine;

public class Bird : MonoBehaviour {
	
	public Material[] materials;

	float changeInterval = 0.03f;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

		// Frames cycle only while alive and within the half second after a flap, since FlyStopTime
		// is set to tap time plus 0.5.
		if(GameModel.getInstance().CurrentState!=PlAYER_STATE.DIED)
		if(GameModel.getInstance().FlyStopTime>Time.time)
		{
			// An empty material array would make the modulo below divide by zero.
			if (materials.Length == 0)		
            return;
 
        // Calculate index
        int index = (int)(Time.time / changeInterval);
        index = index % materials.Length;
 
        // Rotate Materials
        renderer.sharedMaterial = materials[index];
		}
	}
}

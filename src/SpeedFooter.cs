/*
 * Scrolls the main texture left at scrollSpeed UV units per second, only during play while the
 * bird is flying.
 */
using UnityEngine;

public class SpeedFooter : MonoBehaviour {

	float offset;
	public float scrollSpeed = 0.15f;

	void Start () {
	
	}
	
	void Update () {

		if(GUIModel.getInstance().CurrentScreen==ScreenList.GAME_PLAY)
			if(GameModel.getInstance().CurrentState==PlAYER_STATE.FLYING)
		{
			
			offset += Time.deltaTime * scrollSpeed;
			
			renderer.material.SetTextureOffset("_MainTex", new Vector2 (-offset, 0));
		}
	}
}

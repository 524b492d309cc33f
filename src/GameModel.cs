/*
 * Runs the bird during a run: each frame it tilts the bird by its fall speed, moves this object
 * forward during play and jumps on a tap or Space. BirdBodyGuard forwards the bird's trigger hits
 * to BirdCollided, which wounds or kills the bird, counts score and spawns the next path segment,
 * cycling through clones of the Segments templates.
 */
using UnityEngine;


public enum PlAYER_STATE
{	IDLE,FLYING,WOUNDED,DIED}
public class GameModel : MonoBehaviour {
	
	private static GameModel uniqueInstance;

	public PlAYER_STATE CurrentState=PlAYER_STATE.FLYING;
	public Transform PathContainer;
	public GameObject BirdGraphcis;
	public GameObject WindCutAudio;
	public GameObject BirdDieAudio;

	public GameObject[] Segments;
	public GameObject[] Effects;
	
	public int CurrentSegmentIndex=0;

	public GameObject tweetAudio;

	public GameObject blob;


	public static GameModel getInstance()
	{
		if (!uniqueInstance)
		{
			uniqueInstance = (GameModel) FindObjectOfType(typeof(GameModel));
			DontDestroyOnLoad(uniqueInstance);

			if (!uniqueInstance)
			{
				GameObject container = new GameObject();
				container.name = "Player";
				uniqueInstance = container.AddComponent(typeof(GameModel)) as GameModel;
			}
		}
		
		return uniqueInstance;
	}
	
	public void StartGame()
	{
		GameObject[] GarbageObjects=GameObject.FindGameObjectsWithTag("Segment");
		foreach(GameObject ob in GarbageObjects)
		{
			Destroy(ob);
		}
		// Random.Range with int bounds excludes the upper one, so with 5 segments the start index
		// is 0 to 3.
		CurrentSegmentIndex=Random.Range(0,Segments.Length-1);
		GenerateSegment(CurrentSegmentIndex.ToString(),true);
	}
	public float FlyStopTime=0;
	int HowManyTimesPlayed=0;
	// Use this for initialization
	void Start () {
		FlyStopTime=0;
	}
	
	// Update is called once per frame

	void Update () {

		// The blob object copies the bird's position every frame, whatever the state.
		blob.transform.position=BirdGraphcis.transform.position;


		switch(CurrentState)
				{
		case PlAYER_STATE.IDLE:
				{
					break;
				}
		case PlAYER_STATE.WOUNDED:
				{

					break;
				}
				
		case PlAYER_STATE.FLYING:
				{
					Vector3 velocity =BirdGraphcis.rigidbody.velocity;
					float max=-2.5f;
					float min=-4;

					// A fall speed from -2.5 to -4 maps to a tilt of 0 to -100 degrees; e.g.
					// velocity.y of -3.25 gives (-0.75)/(-1.5) = 0.5, negated to -50 degrees.
					float HandlingPercentage=(Mathf.Clamp(velocity.y,min,max)-max)/(min-max);
					HandlingPercentage*=-1;
					BirdGraphcis.transform.localEulerAngles=new Vector3(0,0,HandlingPercentage*100);


					// Own Move progress


					if(GUIModel.getInstance().CurrentScreen==ScreenList.GAME_PLAY)
					transform.position=new Vector3(transform.position.x+Time.deltaTime*1,transform.position.y,transform.position.z);

					// Let him up, but not while the exit dialog holds the game paused
					if(GUIModel.getInstance().CurrentScreen!=ScreenList.CONFIRM_EXIT
					   && ((Input.touchCount>0&&Input.GetTouch(0).phase==TouchPhase.Began) 
					    || Input.GetKeyDown(KeyCode.Space)) )
					{
						JumpUp();	
						// Bird.Update cycles its wing materials only while Time.time is before
						// FlyStopTime, so each tap animates the wings for half a second.
						FlyStopTime=Time.time+0.5f;
					}
					break;
				}
				}

	}


	void JumpUp()
	{
		GUIModel.getInstance().CurrentScreen=ScreenList.GAME_PLAY;
		BirdGraphcis.rigidbody.isKinematic=false;
		BirdGraphcis.rigidbody.velocity=new Vector3(0,3,0);

		WindCutAudio.audio.Play();
	}


	public void BirdCollided(Collider other)
	{
		switch(other.tag)
		{
		case "Obstacle":
			print("Obstacle");
			if(CurrentState==PlAYER_STATE.FLYING)
			{
			     if(!BirdGraphcis.rigidbody.isKinematic)
				BirdGraphcis.rigidbody.velocity=Vector3.zero;
				BirdDieAudio.audio.Play();
			iTween.ShakePosition(Camera.main.gameObject, iTween.Hash("x", 0.1f, "time", 0.5f));
            // WOUNDED ends tap handling in Update; the run ends only on a SpeedFooter hit.
            CurrentState = PlAYER_STATE.WOUNDED;
			}

			break;
			
		case "SpeedFooter":
			print("SpeedFooter");
			// The sound and shake are skipped when an Obstacle hit already played them.
			if(CurrentState!=PlAYER_STATE.WOUNDED)
			{
		    BirdDieAudio.audio.Play();
			iTween.ShakePosition(Camera.main.gameObject, iTween.Hash("x", 0.1f, "time", 0.5f));
			}
			CurrentState=PlAYER_STATE.DIED;
			GUIModel.getInstance().CurrentScreen=ScreenList.PLAYER_FAIL;
			BirdGraphcis.rigidbody.isKinematic=true;	
				
				// The HighScore setter keeps this only if it beats the stored best.
				GameHistory.getInstance().HighScore=GameHistory.getInstance().CurrentScore;

			break;


		case "ScoreCross":
			GameHistory.getInstance().CurrentScore=GameHistory.getInstance().CurrentScore+1;
			tweetAudio.audio.Play();
			break;


		case "SegmentCollider":
			other.gameObject.collider.isTrigger=false;

			if(GameObject.Find(CurrentSegmentIndex.ToString())!=null)
			{
			Destroy(GameObject.Find(CurrentSegmentIndex.ToString()), 10);
			}
				int PassedIndex=CurrentSegmentIndex;
				// Advances through Segments in a loop; e.g. with 4 segments, passing 3 gives 0 and
				// moves this object back to Segment0's x, while passing 1 gives 2 with no move.
				int NextIndex=(PassedIndex+1)%Segments.Length;
			CurrentSegmentIndex=NextIndex;

				if(PassedIndex==Segments.Length-1)
			{
				GenerateSegment(NextIndex.ToString(),true);
			}
			else
			{
				GenerateSegment(NextIndex.ToString(),false);
			}
			break;
		}
	}

	/// <summary>
	/// Clones the template named SegmentName under the "PathContainer/Segment" holder of that name
	/// at its local origin; with WillRestore it also moves this object's x to that holder.
	/// </summary>
	public void GenerateSegment(string SegmentName,bool WillRestore)
	{

		print("Restoring");
		Transform Pane=GetSegmentByName(SegmentName);
		GameObject NewPane=(GameObject)GameObject.Instantiate(Pane.gameObject,Pane.position,Pane.rotation);
		NewPane.name=SegmentName;
		NewPane.transform.parent=GameObject.Find("PathContainer/Segment"+SegmentName).transform;
		NewPane.transform.localScale=Vector3.one;
		NewPane.transform.localPosition=Vector3.zero;

		if(WillRestore)

			transform.position=new Vector3(GameObject.Find("PathContainer/Segment"+SegmentName).transform.position.x,
			                               transform.position.y,
			                               transform.position.z);

	}

	public Transform GetSegmentByName(string Name)
	{
		for(int i=0;i<Segments.Length;i++)
		if(Segments[i].name==Name)
		{
		return Segments[i].transform;
			
		}
		return null;
	}
}

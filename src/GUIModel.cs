/*
 * Draws every game screen with immediate-mode GUI in an 800×1280 design space and switches screens
 * by setting CurrentScreen, which GameModel also sets on tap and death. Button handlers reset the
 * bird, camera and path, then call GameHistory.StartGame and GameModel.StartGame to begin a run.
 * Escape opens an exit dialog that pauses time until it is answered. Update eases CoordinateOrigin
 * back to zero.
 */
using UnityEngine;

public enum ScreenList
{
	INTRODUCTION,TAPTOPLAY,GAME_PLAY,PLAYER_FAIL,CONFIRM_EXIT
}
public class GUIModel : MonoBehaviour {


	private static GUIModel uniqueInstance;
	
	public ScreenList CurrentScreen;
	public ScreenList PreviousScreen;
	public GUISkin GameSkin;
	public GUIStyle style;

	public float CoordinateOrigin=0;

	public GameObject ButtonAudio;
	public GameObject WindCutAudio;

	public float ProgressBarValue=0;

	public static float  originalWidth = 800f;	// Specify the base screen resolutions.
	public static float originalHeight = 1280f;
	
	/// <summary>
	/// Scales the GUI so design coordinates fill any screen; e.g. a 400×640 screen gives scale 0.5,
	/// so Rect(130, 900) is drawn at (65, 450).
	/// </summary>
	public static void ScaleScreen()
	{
		Vector3 scale;
		scale.x = Screen.width / originalWidth;
		scale.y = Screen.height / originalHeight;
		scale.z = 1;

		GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, scale);
	}

	/// <summary>
	/// Returns the GUIModel found in the scene, or one added to a new GameObject named "Player" if
	/// none is found, and caches it in uniqueInstance.
	/// </summary>
	public static GUIModel getInstance()
	{
		if (!uniqueInstance)
		{
			uniqueInstance = (GUIModel) FindObjectOfType(typeof(GUIModel));
			DontDestroyOnLoad(uniqueInstance);

			if (!uniqueInstance)
			{
				GameObject container = new GameObject();
				container.name = "Player";
				uniqueInstance = container.AddComponent(typeof(GUIModel)) as GUIModel;
			}
		}
		
		return uniqueInstance;
	}
	void OnGUI()
	{
	
		// The guard keeps PreviousScreen from being overwritten with CONFIRM_EXIT while Escape
		// stays held across OnGUI calls; timeScale 0 freezes physics and deltaTime until NO sets
		// it back to 1.
		if(CurrentScreen!=ScreenList.CONFIRM_EXIT)
		if (Input.GetKey (KeyCode.Escape))
		{
				PreviousScreen=CurrentScreen;
				CurrentScreen=ScreenList.CONFIRM_EXIT;
				Time.timeScale=0;
				
				if(AdMobAndroid.isInterstitalReady())
				{
					AdMobAndroid.displayInterstital();
				}
		}

		// ScaleScreen has to run before any control is drawn so that every rect below is in design
		// coordinates.
		ScaleScreen();
		GUI.skin= GameSkin;
		switch(CurrentScreen)
		{
			case ScreenList.INTRODUCTION:
			if(GUI.Button(new Rect(130, 900, 200, 100),"START","Button"))
			{
				GameModel.getInstance().BirdGraphcis.transform.localPosition=new Vector3(0,0,0);
				// A kinematic body ignores gravity, so the bird hovers until JumpUp releases it on
				// the first tap.
				GameModel.getInstance().BirdGraphcis.rigidbody.isKinematic=true;
				GameModel.getInstance().CurrentState=PlAYER_STATE.FLYING;
				CurrentScreen=ScreenList.TAPTOPLAY;
			GameHistory.getInstance().StartGame();
			GameModel.getInstance().StartGame();
				
				PlayClickAudio();
				Camera.main.gameObject.transform.localPosition=new Vector3(5.884748f,11.52149f,-73.31901f);
			}
				if(GUI.Button(new Rect(440,900,200,100),"RATE","Button"))
				{
					Application.OpenURL("https://play.google.com/store/apps/details?id=com.talvonex.flappyflying3d");
				}
			break;

			case ScreenList.TAPTOPLAY:
				GUI.Box (new Rect (0,0,originalWidth,originalHeight), string.Empty,"TapToPlay");
			break;

			case ScreenList.GAME_PLAY:
				GUI.Box (new Rect (550,10,403,80),GameHistory.getInstance().CurrentScore.ToString(),"SlimBar");
			break;

			case ScreenList.PLAYER_FAIL:
					GUI.Box (new Rect (100,350, originalWidth-200 ,400), string.Empty,"Dialogbox");

					GUI.Label(new Rect (200, 380, 340 , 100 ) ,"SCORE","BrownText");
					GUI.Label(new Rect (200, 440, 340 , 100 ) , GameHistory.getInstance().CurrentScore.ToString(),"GreyText");
			
					if(GameHistory.getInstance().HighScore>0)
					{
						GUI.Label(new Rect (200, 510, 340 , 100 ) ,"BEST","BrownText");
						GUI.Label(new Rect (200, 570, 340 , 100 ) , GameHistory.getInstance().HighScore.ToString(),"GreyText");
					}

					// The death handler has already stored CurrentScore into HighScore when it was
					// larger, so a new best shows here as CurrentScore equal to HighScore.
					if(GameHistory.getInstance().CurrentScore>0)
					if(GameHistory.getInstance().CurrentScore>=GameHistory.getInstance().HighScore)
					{
						GUI.Label(new Rect (450, 615, 150 , 50 ) , string.Empty,"New");
					}


					// Picks the badge style from the best score: above 100 gives Level4, above 50
					// Level3, above 20 Level2, otherwise Level1; e.g. a best of 60 selects
					// "Level3".
					int HighScoreLevel=1;
					if(GameHistory.getInstance().HighScore>100)
					{
						HighScoreLevel=4;
					}
					else
						if(GameHistory.getInstance().HighScore>50)
					{
						HighScoreLevel=3;
					}
					else
						if(GameHistory.getInstance().HighScore>20)
					{
						HighScoreLevel=2;
					}

						GUI.Label (new Rect (450,400, 150 , 150), string.Empty,"Level"+HighScoreLevel.ToString());

				
			if(GUI.Button(new Rect(originalWidth-600,originalHeight-300,200,100),"RATE","Button"))
			{
				Application.OpenURL("https://play.google.com/store/apps/details?id=com.talvonex.flappyflying3d");
			}

			if(GUI.Button (new Rect (originalWidth-415,250,280,100),string.Empty,"FacebookShare"))
			{
				// Opens a share dialog address that carries the stored high score in its caption
				// and description.
				Application.OpenURL("https://www.facebook.com/dialog/feed?app_id=YOUR_FACEBOOK_APP_ID"  +
				                    "& link=https://play.google.com/store/apps/details?id=com.talvonex.flappyflying3d" +
				                    "&picture=http://www.talvonex.com/product%20logo/Flappy flying 3d.jpg" +
				                    "&  name=flappy flying 3D" +
				                    "&  caption=My high score is " + GameHistory.getInstance().HighScore.ToString() + "!" +
				                    "&  description=I have made "+GameHistory.getInstance().HighScore.ToString()+"  score.Can you beat my score?  "+
				                    "&  redirect_uri=https://www.facebook.com/");
					}

			if(GUI.Button(new Rect(originalWidth-300,originalHeight-300,300,100),"Try again","Button"))
			{
				GameModel.getInstance().BirdGraphcis.transform.localPosition=new Vector3(0,0,0);
				GameModel.getInstance().BirdGraphcis.rigidbody.isKinematic=true;
				// Unlike START, Try again also returns PathContainer to its origin.
				GameModel.getInstance().PathContainer.localPosition=Vector3.zero;
				Camera.main.gameObject.transform.localPosition=new Vector3(5.884748f,11.52149f,-73.31901f);
				
				GameModel.getInstance().CurrentState=PlAYER_STATE.FLYING;
				CurrentScreen=ScreenList.TAPTOPLAY;
				GameHistory.getInstance().StartGame();
				GameModel.getInstance().StartGame();
				PlayClickAudio();
			}

			break;

			case ScreenList.CONFIRM_EXIT:
			GUI.Box (new Rect (100,350, originalWidth-200 ,400), string.Empty,"Dialogbox");
			GUI.Label(new Rect (200, 510, 440 , 100 ) ,"DO YOU WANT TO EXIT","BrownText");
			
			if(GUI.Button(new Rect(originalWidth-600,originalHeight-500,120,100),"YES","Button"))
			{
				Application.Quit();
			}
			if(GUI.Button(new Rect(originalWidth-300,originalHeight-500,100,100),"NO","Button"))
			{
				// Goes back to the screen that was open before Escape and resumes time.
				CurrentScreen=PreviousScreen;
				Time.timeScale=1;
			}
			break;
		}
	}

	void PlayClickAudio()
	{
		ButtonAudio.audio.Play();
	}
	void Update () 
	{
		// Moves CoordinateOrigin toward zero at 3000 units per second and snaps it to zero once it
		// is within one frame's step; at 60 fps the step is 50, so 120 becomes 70, then 20, then
		// 0.
		if(CoordinateOrigin>0)
			{
				CoordinateOrigin-=Time.deltaTime*3000;
			}
		
		if(CoordinateOrigin<0)
			{
				CoordinateOrigin+=Time.deltaTime*3000;
			}

			if(Mathf.Abs(CoordinateOrigin)<Time.deltaTime*3000)
			{
				CoordinateOrigin=0;
			}
		
	}
}

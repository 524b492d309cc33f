/*
 * Holds the current run's score and a high score kept in PlayerPrefs under "HighScore", behind a
 * scene-wide singleton accessor.
 */
using UnityEngine;

public class GameHistory : MonoBehaviour {
	
	private int m_CurrentScore;
	/// <summary>
	/// -1 means not yet loaded; the HighScore getter reads PlayerPrefs on first use, and the setter
	/// saves only values above it.
	/// </summary>
	private int m_HighScore=-1;
	private static GameHistory uniqueInstance;
	public int CurrentScore
	{
		set{m_CurrentScore=value;}
		get{return m_CurrentScore;}
	}
	public int HighScore
	{
		set
		{
			if(value>HighScore)
			{
			m_HighScore=value;
			PlayerPrefs.SetInt("HighScore",value);
			}
		}
		get{
			if(m_HighScore==-1)
			{
			m_HighScore=PlayerPrefs.GetInt("HighScore");
			return m_HighScore;
			}
			else
			return m_HighScore;
			
		}
	}
	public static GameHistory getInstance()
	{
		if (!uniqueInstance)
		{
			uniqueInstance = (GameHistory) FindObjectOfType(typeof(GameHistory));
			DontDestroyOnLoad(uniqueInstance);
			
			if (!uniqueInstance)
			{
				GameObject container = new GameObject();
				container.name = "Player";
				uniqueInstance = container.AddComponent(typeof(GameHistory)) as GameHistory;
			}
		}
		
		return uniqueInstance;
	}
	// Use this for initialization
	void Start () {
	
	}
	
	public void StartGame()
	{
		// Only the current score is reset; the high score is kept.
		CurrentScore=0;
	}
}

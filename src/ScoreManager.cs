/*
 * Holds the player's score and cash as a scene-wide singleton and refreshes both displays after
 * every change, whether added or set outright.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ScoreManager : MonoBehaviour
{
	public int score;
	public int cash;


	public static ScoreManager instance;

	void Awake()
	{
		instance = this;
	}

	void Start()
	{

	}

	public void ChangePlayerCashScore( int scoreReward, int cashReward )
	{
		// Check for & handle overflow
		if( score + scoreReward < -10000 ) // Allow for a small margin
		{
			print( "Score overflow!" );
			score = int.MaxValue;
		}
		else
		{
			score += scoreReward;
		}

		if( cash + cashReward < -10000 )
		{
			print( "Cash overflow!" );
			cash = int.MaxValue;
		}
		else
		{
			cash += cashReward;
		}

		GUIManager.instance.UpdateScores();
		GUIManager.instance.UpdateCash();
	}

	public void SetPlayerCashScore( int newScore, int newCash )
	{
		score = newScore;
		cash = newCash;

		GUIManager.instance.UpdateScores();
		GUIManager.instance.UpdateCash();
	}
}

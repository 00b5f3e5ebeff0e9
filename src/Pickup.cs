/*
 * Moves a collectible leftward each frame and, on the player's first touch, awards score and cash,
 * hides the sprite while the pickup sound plays, then leaves the shared pickup list and
 * deactivates itself. Initialize must run on each reuse to re-arm it.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

public class Pickup : MonoBehaviour
{
	AudioSource source;
	SpriteRenderer spriteRenderer;

	public float speed = 10f;
	public int cashReward = 10;
	public int scoreReward = 10;

	/// <summary>
	/// Cleared at the first touch so triggers during the sound wait give no second reward; only
	/// Initialize sets it again.
	/// </summary>
	bool canBePickedUp = true;

	void Awake()
	{
		source = GetComponent<AudioSource>();
		spriteRenderer = GetComponent<SpriteRenderer>();
	}

	public void Initialize( int reward )
	{
		cashReward = reward;
		canBePickedUp = true;

		GameManager.instance.allPickups.Add( gameObject );
	}

	void Update()
	{
		transform.Translate( -Vector3.right * speed * Time.deltaTime );
	}
	void OnTriggerEnter2D( Collider2D other )
	{
		if( other.CompareTag( Tags.player ) && canBePickedUp )
		{
			StartCoroutine( PickedUp() );
		}
	}

	IEnumerator PickedUp()
	{
		canBePickedUp = false;

		ScoreManager.instance.ChangePlayerCashScore( scoreReward, cashReward );
		spriteRenderer.enabled = false;
		yield return StartCoroutine( Utils.PlayAudioWait( source, AudioManager.instance.pickupClip, 1f, 0.2f ) );
		// The sprite is shown again before deactivating so a reused pickup starts out visible.
		spriteRenderer.enabled = true;

		GameManager.instance.allPickups.Remove( gameObject );
		gameObject.SetActive( false );
	}
}

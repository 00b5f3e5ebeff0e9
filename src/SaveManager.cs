/*
 * Persists game progress and settings in PlayerPrefs and restores them into the other scene
 * singletons. Whole-number progress such as ship levels, owner states, score, cash, round and
 * enemy counts and key bindings goes through SetSave and GetSave as decimal text, while volumes,
 * quality, margin and deadzone are stored as floats. Load pushes values into the score, GUI,
 * spawner and input managers, then rebuilds each ship by resetting it and replaying its saved
 * level; the loading flag keeps Save from running during that replay. Clear and FullClear wipe the
 * store, then run Load and Save to write the defaults back.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SaveManager : MonoBehaviour
{
	public static SaveManager instance;

	public bool canEncode;
	public bool encodeSaves = true;
	[SerializeField]
	private string shipSaveName = "playership_";
	[SerializeField]
	private string shipStateSaveName = "playershipstate_";
	[SerializeField]
	private string scoreSaveName = "playerscores";
	[SerializeField]
	private string cashSaveName = "playercash";

	[SerializeField]
	private string keySaveName = "keys_";
	[SerializeField]
	private string runSaveName = "runcount";

	[SerializeField]
	private string enemyCountSaveName = "enemycount";
	[SerializeField]
	private string firstTimeSaveName = "firsttime";
	[SerializeField]
	private string startupHowToSaveName = "startuphowto";

	[SerializeField]
	private string musicVolumeSaveName = "musicVol";
	[SerializeField]
	private string sfxVolumeSaveName = "sfxVol";
	[SerializeField]
	private string qualitySaveName = "quality";
	[SerializeField]
	private string marginSaveName = "margin";
	[SerializeField]
	private string deadzoneSaveName = "deadzone";

	/// <summary>
	/// Read by Clear; FullClear sets it false for one call so the key bindings fall back to the
	/// defaults.
	/// </summary>
	bool keepControls = true;
	/// <summary>
	/// True only during Load's ship loop; Save returns early while it is set.
	/// </summary>
	bool loading;

	void Awake()
	{
		instance = this;
		canEncode = false;

		if( !canEncode && encodeSaves )
		{
			encodeSaves = false;
		}
	}

	void Start()
	{
		// Volumes are applied at start even before any full Load.
		LoadMusicSetting();
		LoadSfxSetting();
	}

	[ContextMenu( "Save" )]
	public void Save()
	{
		// Load's replayed upgrades would otherwise write ships not yet loaded over their saves.
		if( loading )
		{
			return;
		}

		print( "Save" );

		SaveKeyConfig();

		//Save all playerships' stats and states
		for( int i = 0; i < GameManager.instance.playerShips.Count; i++ )
		{
			// Keys carry the ship's list index, so the playerShips order must match between saving
			// and loading.
			SetSave( shipSaveName + i, GameManager.instance.playerShips[i].upgradeLvl );
			SetSave( shipStateSaveName + i, ( int )GameManager.instance.playerShips[i].ownerStatus );
		}

		//Save scores and cash
		SetSave( scoreSaveName, ScoreManager.instance.score );
		SetSave( cashSaveName, ScoreManager.instance.cash );
		SetSave( runSaveName, GameManager.instance.roundCount );

		SetSave( enemyCountSaveName, Spawner.instance.enemyCount );

		SaveMusicSetting();
		SaveSfxSetting();

		SaveSetting( qualitySaveName, QualitySettings.GetQualityLevel() );
		SaveSetting( marginSaveName, GUIManager.instance.anchorScreenMargin );
		SaveSetting( deadzoneSaveName, GUIManager.instance.joystickDeadzone * 0.1f ); //Save the actual float value from the slider

		// Writes the pending PlayerPrefs changes to disk at once.
		PlayerPrefs.Save();
	}

	[ContextMenu( "Load" )]
	public void Load()
	{
		print( "Load" );

		ScoreManager.instance.SetPlayerCashScore( GetSave( scoreSaveName, 0 ), GetSave( cashSaveName, 0 ) );
		GameManager.instance.roundCount = GetSave( runSaveName, 0 );
		Spawner.instance.enemyCount = GetSave( enemyCountSaveName, 0 );

		GUIManager.instance.UpdateScores();
		GUIManager.instance.UpdateCash();
		GUIManager.instance.UpdateRoundNumber();

		LoadMusicSetting();
		LoadSfxSetting();
		// Fresh-store defaults are quality level 2, margin 0.2 and deadzone 2, with music volume 5
		// and sound-effect volume 10.
		GUIManager.instance.ChangeQualitySettings( ( int )GetSetting( qualitySaveName, 2 ) );
		GUIManager.instance.SetScreenMargin( GetSetting( marginSaveName, 0.2f ) );
		GUIManager.instance.SetJoystickDeadzone( GetSetting( deadzoneSaveName, 2 ) );

		// Saved bindings over the defaults are applied and written straight back, so every key
		// slot exists after a load.
		int[] keyIDs = GetKeyConfig();
		SetKeyConfig( keyIDs );
		KeyConfiguration.instance.UpdateKeyUI();

		loading = true;
		for( int i = 0; i < GameManager.instance.playerShips.Count; i++ )
		{
			// Levels are replayed from 1: a saved level of 4 resets the ship to level 1 and
			// applies 3 upgrades; with no save the default 1 gives 0 upgrades and base stats.
			int curLvl = GetSave( shipSaveName + i, 1 ) - 1;
			GameManager.instance.playerShips[i].upgradeLvl = 1;
			GameManager.instance.playerShips[i].ResetToBaseValues();
			GameManager.instance.playerShips[i].UpgradeShip( curLvl );

			// Without a save the first ship is Equipped and the others NotOwned.
			int defaultStatus = i == 0 ? ( int )OwnerStatus.Equipped : ( int )OwnerStatus.NotOwned;

			var savedStatus = ( OwnerStatus )GetSave( shipStateSaveName + i, defaultStatus );
			if( savedStatus == OwnerStatus.Equipped )
			{
				// The equipped ship is switched in and focused in the shop before its status field
				// is written.
				GameManager.instance.ChangeShips( GameManager.instance.playerShips[i] );
				ShopManager.instance.FocusOnShip( GameManager.instance.playerShips[i], ShopManager.instance.shipButtons[i].button );
			}

			GameManager.instance.playerShips[i].ownerStatus = savedStatus;
		}
		loading = false;
	}

	[ContextMenu( "Clear" )]
	public void Clear()
	{
		print( "Clear" );

		// Bindings are read before DeleteAll so they can be restored afterwards.
		int[] keyIDs = GetKeyConfig();

		PlayerPrefs.DeleteAll();

		if( keepControls )
		{
			SetKeyConfig( keyIDs );
		}

		// Only this key's presence matters to HasPlayedBefore; the stored text is never read here.
		PlayerPrefs.SetString( firstTimeSaveName, "4 8 15 16 23 42" ); //Player has started at least once so delete this for starter effect
		PlayerPrefs.Save();
		// Load now finds an empty store and applies defaults, and Save writes them back.
		Load();
		Save();
	}


	[ContextMenu( "Full clear" )]
	public void FullClear()
	{
		print( "Full clear" );
		// With keepControls false, Clear skips restoring the old bindings, so Load falls back to
		// the default keys.
		keepControls = false;
		Clear();
		keepControls = true;
		PlayerPrefs.DeleteKey( firstTimeSaveName ); //Will load as first time Player if key is not set
		SaveShowHowTo( true );
		PlayerPrefs.Save();
	}

	[ContextMenu( "Debug clear" )]
	void DebugClear()
	{
		PlayerPrefs.DeleteAll();
		PlayerPrefs.Save();
	}

	int[] GetKeyConfig()
	{
		// Index order must match SetKeyConfig and SaveKeyConfig: up, down, left, right, fire,
		// escape, pause.
		int[] keyIDs = new int[] { ( int )KeyCode.W, ( int )KeyCode.S, ( int )KeyCode.A, ( int )KeyCode.D, ( int )KeyCode.Space, ( int )KeyCode.Escape, ( int )KeyCode.P }; //Make sure there's as many here as there are in InputManager.input
		for( int i = 0; i < keyIDs.Length; i++ )
		{
			if( PlayerPrefs.HasKey( keySaveName + i ) )
			{
				keyIDs[i] = GetSave( keySaveName + i, keyIDs[i] );
			}
		}
		return keyIDs;
	}

	void SetKeyConfig( int[] keyIDs )
	{
		InputManager.input.upKey = ( KeyCode )keyIDs[0];
		InputManager.input.downKey = ( KeyCode )keyIDs[1];
		InputManager.input.leftKey = ( KeyCode )keyIDs[2];
		InputManager.input.rightKey = ( KeyCode )keyIDs[3];
		InputManager.input.fireKey = ( KeyCode )keyIDs[4];
		InputManager.input.escapeKey = ( KeyCode )keyIDs[5];
		InputManager.input.pauseKey = ( KeyCode )keyIDs[6];

		SaveKeyConfig(); //KEEP THIS LAST!
	}

	void SaveKeyConfig()
	{
		int[] keyConfig = new int[7];
		keyConfig[0] = ( int )InputManager.input.upKey;
		keyConfig[1] = ( int )InputManager.input.downKey;
		keyConfig[2] = ( int )InputManager.input.leftKey;
		keyConfig[3] = ( int )InputManager.input.rightKey;
		keyConfig[4] = ( int )InputManager.input.fireKey;
		keyConfig[5] = ( int )InputManager.input.escapeKey;
		keyConfig[6] = ( int )InputManager.input.pauseKey;

		for( int i = 0; i < keyConfig.Length; i++ )
		{
			SetSave( keySaveName + i, keyConfig[i] );
		}
	}

	public void SetSave( string key, int value )
	{
		// Integers are kept as decimal text, so GetSave must parse them back.
		PlayerPrefs.SetString( key, value.ToString() );
	}

	public int GetSave( string key, int defaultValue )
	{
		int res = defaultValue;
		if( PlayerPrefs.HasKey( key ) )
		{
			string save = PlayerPrefs.GetString( key );

			// Stored text that is not an integer falls back to the default, as a missing key does.
			if( int.TryParse( save, out int result ) )
			{
				res = result;
			}
		}
		return res;
	}

	public void SaveSetting( string key, float value )
	{
		PlayerPrefs.SetFloat( key, value );
	}

	public float GetSetting( string key, float defaultValue )
	{
		float setting = defaultValue;
		if( PlayerPrefs.HasKey( key ) )
		{
			setting = PlayerPrefs.GetFloat( key );
		}
		return setting;
	}

	public bool HasPlayedBefore()
	{
		return PlayerPrefs.HasKey( firstTimeSaveName );
	}

	public void SaveShowHowTo( bool value )
	{
		PlayerPrefs.SetInt( startupHowToSaveName, value ? 1 : 0 );
	}

	public bool GetShowHowToSave()
	{
		// A missing key reads as 0, and so as false.
		return PlayerPrefs.GetInt( startupHowToSaveName ) == 1;
	}

	public void LoadMusicSetting()
	{
		GUIManager.instance.ChangeMusicVolumeSettings( GetSetting( musicVolumeSaveName, 5f ) );
	}

	public void LoadSfxSetting()
	{
		GUIManager.instance.ChangeSfxVolumeSettings( GetSetting( sfxVolumeSaveName, 10f ) );
	}

	public void SaveMusicSetting()
	{
		// Reads the mixer's exposed MusicVolume value; if the mixer lacks that parameter nothing
		// is saved and the old setting stays.
		if( GUIManager.instance.masterMixer.GetFloat( "MusicVolume", out float musicVol ) )
		{
			SaveSetting( musicVolumeSaveName, musicVol );
		}
	}

	public void SaveSfxSetting()
	{
		if( GUIManager.instance.masterMixer.GetFloat( "SfxVolume", out float sfxVol ) )
		{
			SaveSetting( sfxVolumeSaveName, sfxVol );
		}
	}
}

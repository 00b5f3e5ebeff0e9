/*
 * Drives the player's ship from keyboard, mouse or an on-screen touch joystick, and runs its shop
 * upgrade levels. Each frame Update turns input into a fire flag and a movement pair, hands them
 * to the Ship base through DoActions, then clamps the position inside the screen. Awake records
 * the inspector stats as a base; callers reset to it with ResetToBaseValues and replay levels with
 * UpgradeShip, which adds GetUpgradeValue steps per level while CanUpgradeStat caps each stat by
 * its own maximum level. The file also holds two serializable data classes, a ship save record and
 * a pool description.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

public class PlayerShip : Ship
{
	public float mouseFollowSpeed = 0.2f;
	public string shipName = "Pillar of Autumn";
	public string shipDesc = "Description";
	public bool controlWithMouse;

	public int price = 100;
	/// <summary>
	/// Starts at 1; each level applied by UpgradeShip adds one, and the stat steps and caps are
	/// computed from this value before it is raised.
	/// </summary>
	public int upgradeLvl = 1;
	public int upgradePrice = 30;
	public float priceRate = 1.3f;
	/// <summary>
	/// Holds the inspector upgradePrice from Awake; it is the base both for ResetToBaseValues and
	/// for every price step.
	/// </summary>
	int basePrice = 1;

	public int maxArmorLvl = 20;
	public float armorRate = 1.2f;
	public int maxSpeedLvl = 8;
	public float speedRate = 1.2f;
	public int maxDamageLvl = 15;
	public float damageRate = 1.1f;
	public int maxFireRateLvl = 5;
	public float firerateRate = 0.9f;

	public OwnerStatus ownerStatus;
	/// <summary>
	/// Raised in Awake to the largest of the four stat caps; it stays 0 only until then.
	/// </summary>
	public int maxUpgradeLvl = 0;

	[HideInInspector]
	public Vector2 touchOrigin = -Vector2.one;
	public Vector2 curTouch = -Vector2.one;
	[HideInInspector]
	public bool touchFiring;
	/// <summary>
	/// Screen fractions: a touch must lie in the lower 70% of the height and the left 70% of the
	/// width to steer the joystick.
	/// </summary>
	float moveTouchRect = 0.7f;
	float uiTouchRect = 0.7f;
	float horizontal;
	float vertical;

	Vector2 delta;
	Touch moveTouch;
	Touch fireTouch;

	[HideInInspector]
	public ShipSaveState defaultShipSaveState;
	[HideInInspector]
	public int shipId;
	[HideInInspector]
	public Sprite sprite;

	int baseArmor = 1;
	float baseSpeed = 1f;
	int baseDamage = 1;
	float baseFireRate = 1f;

	public override void Awake()
	{
		base.Awake();

		sprite = GetComponentInChildren<SpriteRenderer>().sprite;
		SetMaxUpgradeLevel();
		basePrice = upgradePrice;

		// Taken after base.Awake and before any upgrade, so ResetToBaseValues returns the ship to
		// its inspector stats.
		baseArmor = maxHealth;
		baseSpeed = horizontalSpeed;
		baseDamage = projectileDamage;
		baseFireRate = fireRate;
	}

	public void ResetToBaseValues()
	{
		upgradePrice = basePrice;
		maxHealth = baseArmor;
		horizontalSpeed = baseSpeed;
		// Vertical speed is reset from the horizontal base, so both axes start out equal.
		verticalSpeed = baseSpeed;
		projectileDamage = baseDamage;
		fireRate = baseFireRate;
	}

	public override void Update()
	{
		base.Update();

		// Starts from touchFiring; the key checks below can only turn it on for this frame, never
		// off.
		bool fire = touchFiring;

		// While the only touch is the fire touch, the ship stops instead of keeping its last
		// joystick direction.
		if( touchFiring && Input.touchCount <= 1 )
		{
			SetMovement( 0, 0 );
		}

		// With no touches the keyboard or mouse drives the ship; otherwise the touch joystick
		// branch runs.
		if( Input.touchCount <= 0 )
		{
			if( InputManager.input.GetKey( Keys.Fire ) )
			{
				// Semi-auto weapons fire only on the frame the key goes down; full-auto weapons
				// fire for as long as it is held.
				if( InputManager.input.GetKeyDown( Keys.Fire ) && semiAuto )
				{
					fire = true;
				}
				else if( !semiAuto )
				{
					fire = true;
				}
			}

			if( controlWithMouse )
			{
				Vector3 mousePos = Camera.main.ScreenToWorldPoint( Input.mousePosition );
				mousePos.z = 0f;

				DoActions( mousePos, fire, mouseFollowSpeed );
			}
			else
			{
				float inputHorizontal = 0;
				if( InputManager.input.GetKey( Keys.Left ) )
				{
					inputHorizontal = -1;
				}
				// Right is checked after Left, so holding both moves right; in the same way Down
				// wins over Up.
				if( InputManager.input.GetKey( Keys.Right ) )
				{
					inputHorizontal = 1;
				}

				float inputVertical = 0;
				if( InputManager.input.GetKey( Keys.Up ) )
				{
					inputVertical = 1;
				}
				if( InputManager.input.GetKey( Keys.Down ) )
				{
					inputVertical = -1;
				}

				SetMovement( inputHorizontal, inputVertical );
			}
		}



		//joystick movement...
		else if( GUIManager.instance.healthBarPanel.activeInHierarchy && !GameManager.instance.paused )
		{
			foreach( Touch touch in Input.touches )
			{
				if( touch.position.y < Screen.height * uiTouchRect )
				{
					if( touch.position.x < Screen.width * moveTouchRect )
					{
						// Only Moved touches steer; a finger held still keeps the previous
						// movement, and Began does nothing.
						if( touch.phase == TouchPhase.Began )
						{
						}
						else if( touch.phase == TouchPhase.Moved )
						{
							curTouch = touch.position;

							float dx = curTouch.x - touchOrigin.x;
							float dy = curTouch.y - touchOrigin.y;

							// Normalized, so distance sets no speed: once past the deadzone, a
							// touch 30 pixels right of the origin gives (1, 0), the same as one
							// 200 pixels right.
							delta = new Vector2( dx, dy ).normalized;

							if( Vector2.Distance( curTouch, touchOrigin ) > GUIManager.instance.joystickDeadzone )
							{
								SetMovement( delta.x, delta.y );
							}
							else
							{
								SetMovement( 0, 0 );
							}
						}
						else if( touch.phase == TouchPhase.Ended )
						{
							// Recentres the drawn joystick; horizontal and vertical keep their
							// last values.
							curTouch = touchOrigin;
							delta = Vector2.zero;
						}
					}
				}
			}
		}

		// Recentres the joystick knob once no finger is down, whichever branch ran.
		if( Input.touchCount <= 0 )
		{
			curTouch = touchOrigin;
		}


		GUIManager.instance.SetTouchControlsPosition( curTouch );
		DoActions( horizontal, vertical, fire );


		//clamp so player doesnt clip off screen
		Vector3 clampedPos = transform.position;
		// Keeps the ship's centre shipSize inside each screen edge, e.g. with edges at -5 and 5
		// and shipSize 0.5, x stays within -4.5 to 4.5.
		clampedPos.x = Mathf.Clamp( clampedPos.x, ScreenManager.instance.bottomLeft.x + shipSize, ScreenManager.instance.topRight.x - shipSize );
		clampedPos.y = Mathf.Clamp( clampedPos.y, ScreenManager.instance.bottomLeft.y + shipSize, ScreenManager.instance.topRight.y - shipSize );
		transform.position = clampedPos;

	}

	public override void OnEnable()
	{
		base.OnEnable();

		// Refreshes the origin on each enable so the knob starts at the GUI's current joystick
		// origin.
		InitializeTouchPositions();
	}

	public void InitializeTouchPositions()
	{
		touchOrigin = GUIManager.instance.GetOriginJoystickPosition();
		curTouch = touchOrigin;
	}

	void SetMovement( float h, float v )
	{
		horizontal = h;
		vertical = v;
	}

	public void UpgradeShip( int count )
	{
		// Each pass raises the price by the step for the current level before upgradeLvl goes up;
		// a count of zero or less changes no stats but still refills health, refreshes the shop
		// and saves.
		for( int i = 0; i < count; i++ )
		{
			upgradePrice += ( int )GetUpgradeValue( UpgradableStat.Price );

			if( CanUpgradeStat( UpgradableStat.Armor ) )
			{
				// The int cast truncates: armor rate 1.2 gives +1 at level 1 and +2 at level 2
				// (2.4).
				maxHealth += ( int )GetUpgradeValue( UpgradableStat.Armor );
			}

			if( CanUpgradeStat( UpgradableStat.Damage ) )
			{
				projectileDamage += ( int )GetUpgradeValue( UpgradableStat.Damage );
			}

			if( CanUpgradeStat( UpgradableStat.Speed ) )
			{
				horizontalSpeed += GetUpgradeValue( UpgradableStat.Speed );
				verticalSpeed += GetUpgradeValue( UpgradableStat.Speed );
			}

			if( CanUpgradeStat( UpgradableStat.FireRate ) )
			{
				// Fire rate is a delay, so it is lowered; e.g. rate 0.9 takes a tenth of it off.
				fireRate -= GetUpgradeValue( UpgradableStat.FireRate );
			}

			upgradeLvl++;
		}

		// Health is refilled to the new maximum after the upgrades.
		curHealth = maxHealth;

		ShopManager.instance.UpdateFocused();
		SaveManager.instance.Save();
	}

	/// <summary>
	/// The step grows linearly with level: armor rate 1.2 at level 3 gives 3.6. The fire delay
	/// instead loses (1 - rate) of itself, so it stays above zero. Capped stats give 0.
	/// </summary>
	public float GetUpgradeValue( UpgradableStat stat ) //Should get the value of the upgrade, not the incremented stat (armor 1+1=2)
	{
		float result = 0;

		switch( stat )
		{
			case UpgradableStat.Armor:
				if( CanUpgradeStat( stat ) )
				{
					result = armorRate * upgradeLvl;
				}
				break;
			case UpgradableStat.Damage:
				if( CanUpgradeStat( stat ) )
				{
					result = damageRate * upgradeLvl;
				}
				break;
			case UpgradableStat.Speed:
				if( CanUpgradeStat( stat ) )
				{
					result = speedRate * upgradeLvl;
				}
				break;
			case UpgradableStat.FireRate:
				if( CanUpgradeStat( stat ) )
				{
					result = fireRate * ( 1 - firerateRate );
				}
				break;
			case UpgradableStat.Price:
				// The price step scales the base price: base 30, rate 1.3, level 2 gives 30 × 2.6
				// = 78.
				result = basePrice * ( priceRate * upgradeLvl );
				break;
		}


		// Rounds to two decimals, so a fire step of 0.033 becomes 0.03.
		result = Mathf.Round( result * 100 ) * 0.01f;

		return result;
	}

	bool CanUpgradeStat( UpgradableStat stat )
	{
		switch( stat )
		{
			case UpgradableStat.Armor:
				// Caps are inclusive: with maxArmorLvl 20, armor grows on levels 1 through 20 and
				// stops once upgradeLvl is 21.
				return upgradeLvl <= maxArmorLvl;
			case UpgradableStat.Damage:
				return upgradeLvl <= maxDamageLvl;
			case UpgradableStat.Speed:
				return upgradeLvl <= maxSpeedLvl;
			case UpgradableStat.FireRate:
				return upgradeLvl <= maxFireRateLvl;
			case UpgradableStat.Price:
				// The overall cap is refreshed first so it tracks the largest stat cap even if
				// those were changed after Awake.
				SetMaxUpgradeLevel();
				return upgradeLvl <= maxUpgradeLvl;
		}
		return false;
	}

	public bool CanUpgradeSpeed()
	{
		return false;
	}

	void SetMaxUpgradeLevel()
	{
		// Only raises maxUpgradeLvl, never lowers it, so lowering a stat cap later leaves the old
		// maximum.
		if( maxArmorLvl > maxUpgradeLvl ) { maxUpgradeLvl = maxArmorLvl; }
		if( maxDamageLvl > maxUpgradeLvl ) { maxUpgradeLvl = maxDamageLvl; }
		if( maxSpeedLvl > maxUpgradeLvl ) { maxUpgradeLvl = maxSpeedLvl; }
		if( maxFireRateLvl > maxUpgradeLvl ) { maxUpgradeLvl = maxFireRateLvl; }
	}
}

[System.Serializable]
public class ShipSaveState
{
	[HideInInspector]
	public OwnerStatus ownerStatus;

	public int upgradePrice = 30;
	public float priceUpgrade = 1.3f;
	public float priceRate = 1f;

	public float armorUpgrade = 1.2f;
	public float armorRate = 1f;

	public float speedUpgrade = 1.2f;
	public float speedRate = 1f;

	public float damageUpgrade = 1.2f;
	public float damageRate = 1f;

	public float fireRateUpgrade = 0.9f;

	public int curSpeedUpgradeLevel = 1;
	public int curUpgradeLevel = 1;
	public int maxUpgradeLevel = 10;
}

[System.Serializable]
public class Pooler // List of game objects to use in game
{
	public GameObject pooledObject;
	public string poolName = "Pool";
	public int pooledAmount = 10;
	public bool willGrow = true;
	public List<GameObject> pooledObjects = new List<GameObject>();
	/// <summary>
	/// The given list itself becomes the pool, replacing the empty default list.
	/// </summary>
	public Pooler( GameObject pObj, int pAmt, bool wGrow, List<GameObject> pObjs ) { pooledObject = pObj; pooledAmount = pAmt; willGrow = wGrow; pooledObjects = pObjs; }

}

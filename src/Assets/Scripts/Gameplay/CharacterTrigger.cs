/*
 * Sensor collider under a character that reacts when a collider of the other side enters it. Init
 * sets the mode and the owner's side and enables the sensor. Mode 1 switches the parent to "move"
 * and mode 2 to an attack animation, and both then disable the sensor. Mode 3 adds the entering
 * character to the parent's enemy-in-area list and stays active. Any other mode ignores contacts.
 */
using UnityEngine;

public class CharacterTrigger : MonoBehaviour
{
	private BoxCollider2D bc;

	private int type;

	private CharacterGlobal pg;

	private PresetCharacter preChara;

	/// <summary>
	/// Owner side: 1 counts as player, and 0 or 2 count as enemy.
	/// </summary>
	private int characterOwner = 1;

	public void Start()
	{
		pg = transform.parent.GetComponent<CharacterGlobal>();
	}

	public void Init(int t, int f)
	{
		if (bc == null)
		{
			bc = gameObject.GetComponent<BoxCollider2D>();
		}
		// Init must run before any trigger is handled, because bc is only fetched here and
		// SetEnabled relies on it.
		SetEnabled(true);
		type = t;
		characterOwner = f;
	}

	private void OnTriggerEnter2D(Collider2D c)
	{
		if (type == 1)
		{
			Type1(c);
		}
		else if (type == 2)
		{
			Type2(c);
		}
		else if (type == 3)
		{
			Type3(c);
		}
	}

	private void Type1(Collider2D c)
	{
		if (isCharacterPlayer() && isCharacterEnemy(c))
		{
			ProcessType1();
		}
		else if (isCharacterEnemy() && isCharacterPlayer(c))
		{
			ProcessType1();
		}
	}

	private void ProcessType1()
	{
		// The sensor switches off only when the parent CharacterGlobal was found in Start.
		if (pg != null)
		{
			pg.ForceAnimation("move");
			SetEnabled(false);
		}
	}

	private void Type2(Collider2D c)
	{
		if (isCharacterPlayer() && isCharacterEnemy(c))
		{
			ProcessType2();
		}
		else if (isCharacterEnemy() && isCharacterPlayer(c))
		{
			ProcessType2();
		}
	}

	private void ProcessType2()
	{
		if (preChara == null)
		{
			// The parent's preset is looked up on the first attack and cached after that.
			preChara = pg.GetPresetCharacter();
		}
		if (PresetData.IsTitan(preChara.id) || preChara.id == 91 || preChara.id == 92 || preChara.id == 93)
		{
			// Integer Random.Range excludes its maximum, so it yields 0 to 10, and 8 of those 11
			// values pick "attack1".
			if (Random.Range(0, 11) < 8)
			{
				pg.ForceAnimation("attack1");
			}
			else
			{
				pg.ForceAnimation("attack2");
			}
		}
		else if (transform.parent.gameObject.name.Contains("Upgrade"))
		{
			pg.ForceAnimation("attack2");
		}
		else
		{
			pg.ForceAnimation("attack1");
		}
		SetEnabled(false);
	}

	private void Type3(Collider2D c)
	{
		if (isCharacterPlayer() && isCharacterEnemy(c))
		{
			ProcessType3(c);
		}
		else if (isCharacterEnemy() && isCharacterPlayer(c))
		{
			ProcessType3(c);
		}
	}

	private void ProcessType3(Collider2D c)
	{
		pg.GetEnemyInArea().Add(c.transform.parent.gameObject);
	}

	private bool isCharacterEnemy()
	{
		if (characterOwner == 0 || characterOwner == 2)
		{
			return true;
		}
		return false;
	}

	private bool isCharacterPlayer()
	{
		if (characterOwner == 1)
		{
			return true;
		}
		return false;
	}

	private bool isCharacterPlayer(Collider2D c)
	{
		if (c.transform.parent.gameObject.name.Contains("Player"))
		{
			return true;
		}
		return false;
	}

	private bool isCharacterEnemy(Collider2D c)
	{
		if (c.transform.parent.gameObject.name.Contains("Enemy"))
		{
			return true;
		}
		return false;
	}

	private void SetEnabled(bool b)
	{
		bc.enabled = b;
		enabled = b;
	}
}

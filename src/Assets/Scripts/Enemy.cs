/*
 * Drives one enemy along a grid of path slots: it moves each physics step, takes arrow damage and
 * timed status effects, and pays out crystals when its hit points reach zero. Hit points stay
 * combined with PublicVariables.lockKey at all times, so every read goes through GetHp and every
 * change goes through HitMonster. Start sets up stats and health-bar layering. OnTriggerEnter2D
 * turns arrow hits and path corners into damage, effect timers and new headings. FixedUpdate
 * consumes those timers and heading values. The Resource component two parents up provides the
 * crystals, logs, sounds and pause flag.
 */
using UnityEngine;
using GoogleMobileAds.Api;
using System.Collections.Generic;

public class Enemy : MonoBehaviour
{
	public float speed;
	public int maxHp;
	/// <summary>
	/// Holds the real value XORed with PublicVariables.lockKey, never the plain number.
	/// </summary>
	private int hp;
	/// <summary>
	/// Per-step displacement set by path slots; Start begins with straight down.
	/// </summary>
	private float Xspeed;
	private float Yspeed;
	/// <summary>
	/// Full-health size of HpBar, captured once so HitMonster can scale the width from it.
	/// </summary>
	private float scaleX;
	private float scaleY;

	public bool isBoss;
	private int specialCode;

	public string bossMessage = string.Empty;
	public string bossDieMessage = string.Empty;

	public int level = 1;
	public int gameStage = 1;
	public int[] anotherMonster = { };
	public float[] anotherMonsterDelay = { };

	/// <summary>
	/// Slow halves this multiplier and freeze zeroes speedMulti2, and movement multiplies both, so
	/// a slowed and frozen enemy still stands still.
	/// </summary>
	private float speedMulti = 1f;
	private float speedMulti2 = 1f;
	private float damageMulti = 1f;
	/// <summary>
	/// Frame countdowns for the four effect blocks in FixedUpdate, in index order 0 to 3.
	/// </summary>
	public int[] effects = new int[4];
	/// <summary>
	/// Each entry is {frames left, damage per tick}.
	/// </summary>
	public List<int[]> poisonE = new List<int[]>();

	private Color baseColor = Color.white;

	void Start()
	{
		hp = maxHp^PublicVariables.lockKey;
		Yspeed = -speed;
		scaleX = gameObject.transform.Find("HpBar").localScale.x;
		scaleY = gameObject.transform.Find("HpBar").localScale.y;
		gameObject.transform.Translate(new Vector2(0, 0.2f));
		baseColor = gameObject.transform.Find("ImageP").GetChild(0).GetComponent<SpriteRenderer>().color;

		// Names are checked before the rename below, so the override runs only once. For example,
		// level 4 gives maxHp 200.
		if(name == "Bear" || name == "Thug")
		{
			maxHp = level * 50;
			hp = maxHp^PublicVariables.lockKey;

			if(name == "Bear") specialCode = 1;
			name = "Enemy";
		}

		gameObject.transform.Find("EmptyBar").GetComponent<SpriteRenderer>().sortingOrder = 24;
		// Both bars get the same sorting order, so their order on screen is set by depth alone.
		// HpBar ends 2 units of z below EmptyBar's shifted position.
		gameObject.transform.Find("EmptyBar").transform.position = gameObject.transform.Find("EmptyBar").transform.position - new Vector3(0f, 0f, 1f);

		gameObject.transform.Find("HpBar").GetComponent<SpriteRenderer>().sortingOrder = 24;
		gameObject.transform.Find("HpBar").transform.position = gameObject.transform.Find("EmptyBar").transform.position - new Vector3(0f, 0f, 2f);

		if(isBoss)
		{
			gameObject.transform.parent.parent.GetComponent<Resource>().MakeLog(4, bossMessage);
		}
	}

	void FixedUpdate()
	{
		// Destroy takes effect only at the end of the frame, so disabling and returning keep this
		// step from moving or ticking effects again.
		if(GetHp() <= 0)
		{
			if(isBoss)
			{
				// Random.Range with integers excludes the upper bound, giving 8 to 10 plus
				// GetSellGold.
				int plus = Random.Range(8, 11) + gameObject.transform.parent.parent.GetComponent<Resource>().GetSellGold();
				gameObject.transform.parent.parent.GetComponent<Resource>().AddCrystal(plus);
				gameObject.transform.parent.parent.GetComponent<Resource>().MakeLog(2, "지휘관 처치 현상금: 크리스탈 +" + plus);
				// Boss levels are assumed to be multiples of 10: level 10 marks child 0, and level
				// 20 marks child 1.
				gameObject.transform.parent.parent.Find("Menu").Find("BossLine").GetChild(level/10-1).GetChild(0).gameObject.SetActive(true);
				gameObject.transform.parent.parent.GetComponent<Resource>().MakeLog(4, bossDieMessage);
			}
			else if(specialCode == 1)
			{
				gameObject.transform.parent.parent.GetComponent<Resource>().AddCrystal(1);
				gameObject.transform.parent.parent.GetComponent<Resource>().MakeLog(2, "맹수로부터 크리스탈을 1개 발견했다.");
			}
			else if(Random.Range(0, 100) == 0)
			{
				int plus = Random.Range(2, 4) + gameObject.transform.parent.parent.GetComponent<Resource>().GetSellGold();
				gameObject.transform.parent.parent.GetComponent<Resource>().AddCrystal(plus);
				gameObject.transform.parent.parent.GetComponent<Resource>().MakeLog(2, "크리스탈 " + plus + "개를 발견했다!");
			}

			gameObject.transform.parent.parent.GetComponent<Resource>().SetText();
			gameObject.transform.parent.parent.Find("Sounds").Find("Die").GetComponent<AudioSource>().Play();
			Destroy(gameObject);
			enabled = false;
			return;
		}

		// The displacement is not scaled by deltaTime, so speed means units per physics step.
		gameObject.transform.Translate(new Vector2(Xspeed * speedMulti * speedMulti2, Yspeed * speedMulti * speedMulti2), Space.World);

		//화염
		if(effects[0] > 0)
		{
			effects[0]--;
			// Ticks land on the frames where the countdown reaches a multiple of 30. Damage is
			// level times 1.7, truncated, with a floor of 1. For example, level 3 gives 5.
			if(effects[0] % 30 == 0)
			{
				HitMonster((int)(level*1.7f) < 1 ? 1 : (int)(level*1.7f));
			}

			// The effect blocks run in order, so the last active block sets the tint for the
			// frame.
			gameObject.transform.Find("ImageP").GetChild(0).GetComponent<SpriteRenderer>().color = new Color(0f, 1f, 0f, baseColor.a);
			if(effects[0] <= 0)
			{
				gameObject.transform.Find("ImageP").GetChild(0).GetComponent<SpriteRenderer>().color = baseColor;
			}
		}
		//얼음
		if(effects[1] > 0)
		{
			effects[1]--;
			speedMulti2 = 0f;
			gameObject.transform.Find("ImageP").GetChild(0).GetComponent<SpriteRenderer>().color = new Color(0f, 0.75f, 1f, baseColor.a);
			if(effects[1] <= 0)
			{
				speedMulti2 = 1f;
				gameObject.transform.Find("ImageP").GetChild(0).GetComponent<SpriteRenderer>().color = baseColor;
			}
		}
		//거품
		if(effects[2] > 0)
		{
			effects[2]--;
			speedMulti = 0.5f;
			gameObject.transform.Find("ImageP").GetChild(0).GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 0f, baseColor.a);
			if(effects[2] <= 0)
			{
				speedMulti = 1f;
				gameObject.transform.Find("ImageP").GetChild(0).GetComponent<SpriteRenderer>().color = baseColor;
			}
		}
		//강함
		if(effects[3] > 0)
		{
			effects[3]--;
			damageMulti = 1.25f;
			gameObject.transform.Find("ImageP").GetChild(0).GetComponent<SpriteRenderer>().color = new Color(0.75f, 0f, 1f, baseColor.a);
			if(effects[3] <= 0)
			{
				damageMulti = 1f;
				gameObject.transform.Find("ImageP").GetChild(0).GetComponent<SpriteRenderer>().color = baseColor;
			}
		}
		//독
		if(poisonE.Count > 0)
		{
			if(poisonE.Count > 3)
			{
				// A fourth stack clears every entry and replaces them with an explosion and a flat
				// 40 damage. The loop below then has nothing to process.
				poisonE.RemoveRange(0, poisonE.Count);
				Instantiate(Resources.Load("Arrow/Boom"), gameObject.transform.position, Quaternion.identity);
				HitMonster(40);
				gameObject.transform.Find("ImageP").GetChild(0).GetComponent<SpriteRenderer>().color = baseColor;
			}

			for(int i = 0 ; i < poisonE.Count ; i ++)
			{
				// The check runs before the decrement, so a fresh {180, 7} entry hits at 180, 120
				// and 60, which is 21 damage in total.
				if(poisonE[i][0] % 60 == 0)
				{
					HitMonster(poisonE[i][1]);
				}
				poisonE[i][0]--;

				gameObject.transform.Find("ImageP").GetChild(0).GetComponent<SpriteRenderer>().color = new Color(0f, 1f, 1f, baseColor.a);

				if(poisonE[i][0] <= 0)
				{
					poisonE.RemoveRange(i, 1);
					// Stepping back keeps the next entry, which has shifted into index i, from
					// being skipped.
					i--;
					gameObject.transform.Find("ImageP").GetChild(0).GetComponent<SpriteRenderer>().color = baseColor;
				}
			}
		}
	}

	void OnTriggerEnter2D(Collider2D collider)
	{
		// Only arrows aimed at this enemy count. Arrows passing through on the way to another
		// enemy are ignored.
		if(collider.name == "Arrow" && collider.transform.GetComponent<Arrow>().target == gameObject)
		{
			if(collider.transform.GetComponent<Arrow>().hitBox)
			{
				GameObject hitbox = Instantiate(Resources.Load("UI/HitBox"), gameObject.transform.position, Quaternion.identity) as GameObject;
				// The popup shows base damage only and leaves out the bonus damage.
				hitbox.transform.Find("Damage").GetComponent<TextMesh>().text = ((int)(collider.GetComponent<Arrow>().GetDamage() * damageMulti)).ToString();
			}

			switch(collider.transform.GetComponent<Arrow>().effect)
			{
				case "슬로우":
				{
					// Both timers are raised to a minimum and are never added together, so
					// repeated hits refresh them rather than stack them.
					if(effects[2] < 12)
					{
						effects[2] = 12;
					}
					break;
				}
				case "약화":
				{
					if(effects[3] < 60)
					{
						effects[3] = 60;
					}
					break;
				}
				case "중독": poisonE.Add(new int[]{ 180, 7 }); break;
				default: break;
			}

			// damageMulti changes only in FixedUpdate, so a weakening hit is not amplified by its
			// own effect. With multiplier 1.25, damage 10 plus bonus 2 gives 15.
			HitMonster((int)((collider.GetComponent<Arrow>().GetDamage() + collider.GetComponent<Arrow>().GetBonusDamage()) * damageMulti));
			if(isBoss)
			{
				HitMonster((int)(collider.GetComponent<Arrow>().GetBonusBossDamage() * damageMulti));
			}
			gameObject.transform.parent.parent.Find("Sounds").Find("Attack").Find(collider.GetComponent<Arrow>().sound).GetComponent<AudioSource>().Play();
			// The arrow is deactivated rather than destroyed.
			collider.gameObject.SetActive(false);
		}

		if(collider.name == "Paths")
		{
			// Only a boss ends the game. It does so by entering a slot that is not empty.
			if(!collider.transform.GetComponent<Slot>().isEmpty && isBoss)
			{
				Time.timeScale = 0;
				// Setting fixedDeltaTime to zero as well as timeScale stops all FixedUpdate
				// movement.
				Time.fixedDeltaTime = 0;
				gameObject.transform.parent.parent.GetComponent<Resource>().pauseGame = true;

				GameObject gameOverDialog = Instantiate(Resources.Load("UI/GameOverDialog")) as GameObject;
				gameOverDialog.name = "GameOver";

				if(Application.platform == RuntimePlatform.Android)
				{
					if(!gameObject.transform.parent.parent.GetComponent<Resource>().rewardAd.IsLoaded())
					{
						gameObject.transform.parent.parent.GetComponent<Resource>().rewardAd.LoadAd(new AdRequest.Builder().Build(), "ca-app-pub-0000000000000000/0000000000");
					}
					gameObject.transform.parent.parent.GetComponent<Resource>().interstitialAd.Show();
				}
			}

			// The first flag that is set decides the heading. The 180-degree Y rotation mirrors
			// the sprite for leftward moves. A slot with no flag set leaves the heading unchanged.
			if(collider.transform.GetComponent<Slot>().existRightDown)
			{
				Xspeed = 0f;
				Yspeed = -speed;
				gameObject.transform.Find("ImageP").rotation = Quaternion.Euler(0f, 0f, 0f);
			}
			else if(collider.transform.GetComponent<Slot>().existLeftDown)
			{
				Xspeed = 0f;
				Yspeed = -speed;
				gameObject.transform.Find("ImageP").rotation = Quaternion.Euler(0f, 180f, 0f);
			}
			else if(collider.transform.GetComponent<Slot>().existRightUp)
			{
				Xspeed = 0f;
				Yspeed = speed;
				gameObject.transform.Find("ImageP").rotation = Quaternion.Euler(0f, 0f, 0f);
			}
			else if(collider.transform.GetComponent<Slot>().existLeftUp)
			{
				Xspeed = 0f;
				Yspeed = speed;
				gameObject.transform.Find("ImageP").rotation = Quaternion.Euler(0f, 180f, 0f);
			}
			else if(collider.transform.GetComponent<Slot>().existRight)
			{
				Xspeed = speed;
				Yspeed = 0f;
				gameObject.transform.Find("ImageP").rotation = Quaternion.Euler(0f, 0f, 0f);
			}
			else if(collider.transform.GetComponent<Slot>().existLeft)
			{
				Xspeed = -speed;
				Yspeed = 0f;
				gameObject.transform.Find("ImageP").rotation = Quaternion.Euler(0f, 180f, 0f);
			}
		}
	}

	internal void HitMonster(int damage)
	{
		// Decodes, subtracts, clamps at zero, then re-encodes, so hp is only readable during these
		// steps.
		hp ^= PublicVariables.lockKey;
		hp -= damage;
		if(hp < 0) hp = 0;
		hp ^= PublicVariables.lockKey;
		// The bar width is in proportion to remaining health. For example, 50 of 200 gives a
		// quarter of scaleX.
		gameObject.transform.Find("HpBar").localScale = new Vector3(scaleX * ((float)GetHp() / (float)maxHp), scaleY, 1f);
	}

	internal int GetHp()
	{
		return hp^PublicVariables.lockKey;
	}
}

/*
 * Opens a container the first time Loot is called, playing its open animation and rolling for a
 * reward, a trap or nothing. Rewards and trap damage scale with the player's current dungeon
 * level. Start must run first to find the drop handler and the player.
 */
using UnityEngine;

public class LootableObject : MonoBehaviour
{
	private DropHandler dh;
	private Player p;

	public bool isOpen;

	// Use this for initialization
	void Start()
	{
		dh = GameObject.Find ("DropHandler").GetComponent<DropHandler> ();
		p = GameObject.Find ("PlayerScript").GetComponent<Player> ();
	}

	public void Loot(GameObject go)
	{
		if(isOpen == false)
		{
			gameObject.GetComponent<Animation>().Play("Open");
			
			Vector3 dropPos;

			if(transform.name != "_Usable Crate 2")
				dropPos = transform.TransformPoint(0, 0, -1.5f);
			else
				dropPos = transform.TransformPoint(0, 0, 20);

			// Half of all openings give a reward: an item at one chance in five, which is 10%
			// overall, and gold otherwise, which is 40% overall. A second coin flip springs a trap
			// 25% of the time, and the remaining 25% give nothing.
			if(Random.Range(0, 2) == 1)
			{
				if(Random.Range(0, 5) == 1)
				{
					dh.DropItem(dropPos);
				}
				else
				{
					// A float from 1 to 10 is multiplied by the dungeon level and then truncated.
					// For example, 6.3 times level 4 is 25.2, which gives 25 gold.
					dh.DropGold((int)(Random.Range(1f, 10f) * p.CurrentDungeonLevel), dropPos);
				}
			}

			else if(Random.Range(0, 2) == 1)
			{
				int traplvl = Random.Range(5, 10) * p.CurrentDungeonLevel;

				Instantiate(go, gameObject.transform.position, Quaternion.identity);
				p.DeductHealth(traplvl);
				
				FloatingNum fn = GameObject.Find("Player").AddComponent<FloatingNum>();
				fn.isDmg = true;
				fn.Point = traplvl;
				p.trapsUsed++;
			}

			// This is set whatever the roll, so every later call to Loot does nothing.
			isOpen = true;
		}
	}
}

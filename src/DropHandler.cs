/*
 * Spawns loot into the world: gold piles, random items and specific items, each tagged with a
 * DroppedItem component that draws and handles pickup. When the scene starts, it also adds quest
 * boss monsters to dungeon scene 5 from the player's quest data.
 */
using UnityEngine;

public class DropHandler : MonoBehaviour{
	public GameObject goldPrefab;
	public GameObject itemEmitter;
	public ItemGenerator ig;
	public Player p;
	public GameObject legendBeam;

	private void Start () {
		// The item generator is created on this object at runtime, so any value assigned in the
		// inspector is replaced.
		ig = gameObject.AddComponent<ItemGenerator>();
		p = GameObject.Find("PlayerScript").GetComponent<Player>();
		
		// A dungeon level gets the monster (field 6) of each open quest (field 9 "0") set on it
		// (field 4): a copy of the level's first enemy, buffed as a boss, whose QuestHandler
		// completes the quest when it is destroyed.
		GameObject enemy = GameObject.FindGameObjectWithTag("ENEMY");
		string[] quests = p.questData.Split('|');
		// The guard also stops the whole loop outside scene 5 or when no enemy is tagged. The loop
		// index becomes the questID, so it matches the position of the quest in the '|' separated
		// list.
		for(int i = 0; i < quests.Length && Application.loadedLevel == 5 && enemy != null; i++){
			string[] q = quests[i].Split(';');
			// The length check keeps records with fewer than ten fields from throwing on q[9].
			if(q.Length > 9 && q[9] == "0" && q[4] == p.CurrentDungeonLevel.ToString()){
				GameObject mob = Instantiate(enemy) as GameObject;
				mob.name = q[6];
				mob.GetComponent<NPCHandler>().isBoss = true;
				mob.AddComponent<QuestHandler>().questID = i;
			}
		}
	}

	private void OnGUI () {
	}

	public void DropGold(int amount, Vector3 position){
		GameObject go = Instantiate(goldPrefab, position, Quaternion.identity) as GameObject;
		DroppedItem di = go.AddComponent<DroppedItem>();
		// Each luck point adds a flat 5 gold. For example, an amount of 20 with luck 3 gives 35.
		// In hardcore that becomes 52, because the float result 52.5 is truncated.
		int gold = amount + (p.luckSkill*5);
		if(p.hardcore == 1) gold = (int) (gold * 1.5f);
		di.isGold = true;
		di.goldAmt = gold;

		// "n0" formats with group separators and no decimals, so 1234 shows as "1,234 Gold" in
		// cultures that use commas. Gold drops leave itemQuality at 0, so they use the common
		// label style.
		di.itemLabel = gold.ToString("n0")+" Gold";
	}
	
	public void DropItem(Vector3 position){
		// Random.Range with integers excludes the upper bound, so the argument is 0 to 7.
		string itemGenString = ig.GenerateItem(Random.Range(0,8));
		string[] itemProp = itemGenString.Split(',');
		// A generator that returns nothing leaves no object behind. The string is comma separated:
		// field 0 is the display label and field 7 is the quality number.
		if(itemGenString == string.Empty) return; // no item found
		GameObject go = Instantiate(itemEmitter, position, Quaternion.identity) as GameObject;
		DroppedItem di = go.AddComponent<DroppedItem>();
		
		di.isGold     = false;
		di.itemString = itemGenString;
		di.itemLabel  = itemProp[0];
		di.itemQuality = System.Convert.ToInt32(itemProp[7]);
	}

	/// <summary>
	/// Drops a known item string instead of a generated one. It expects at least eight comma
	/// fields, because the quality is parsed from field 7.
	/// </summary>
	public void DropItem(string itemString, Vector3 position){
		string[] itemProp = itemString.Split(',');
		// drop item nearby
		GameObject go = Instantiate(itemEmitter, position, Quaternion.identity) as GameObject;
		DroppedItem di = go.AddComponent<DroppedItem>();
		
		// In scene 4 the dropped object is shown at double size.
		if(Application.loadedLevel == 4){
			go.transform.localScale = new Vector3(2f,2f,2f);
		}
		
		di.isGold = false;
		di.itemString = itemString;
		di.itemLabel  = itemProp[0];
		di.itemQuality = System.Convert.ToInt32(itemProp[7]);
		
		// Quality 3 items get a beam. Parenting it to the dropped object makes the beam follow
		// that object and get destroyed with it.
		if(di.itemQuality == 3){
			GameObject beam = Instantiate(legendBeam, position, Quaternion.identity) as GameObject;
			beam.transform.parent = go.transform;
		}
	}
}

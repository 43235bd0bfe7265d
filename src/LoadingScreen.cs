/*
 * Shows a loading panel with one randomly chosen hint drawn over a background image, then switches
 * to another scene after a short delay. Start resets the time scale and picks the hint once, so
 * the same hint stays up for as long as this screen exists. OnGUI redraws the panel every GUI
 * pass. Update counts the delay down and, once it runs out, chooses the next scene from the index
 * of the scene currently loaded.
 */
using UnityEngine;

public class LoadingScreen : MonoBehaviour
{
	/// <summary>
	/// Index into hints. Start always overwrites it, so any value set before Start has no effect.
	/// </summary>
	public int hintrnd;
	public Texture2D loadingbg;
	public GUISkin skin;
	public GUIStyle WhiteText;
	public GUIStyle WhiteTextSmall;

	/// <summary>
	/// The index comes from hints.Length, so entries can be added or removed here without changing
	/// any other code.
	/// </summary>
	string[] hints = 
	{
		"Make sure to check back at shops often as their goods are constantly being restocked with new, and more often then not, more powerful items!",
		"No matter what anybody tells you, there is NO secret level in Daggervale... or is there?",
		"Looking for new content to enhance your Daggervale playing experience? Check out Luke' Emporium to see the currently available DLC!",
		"Too lazy to tap on coins to pick them up? You can also simply walk over coins on the ground to pick them up!",
		"Make sure you explore dungeons entirely to gain all the loot you possibly can!",
		"Monsters a little too hard? Travel upwards to fight easier monsters until you reach a higher level!",
		"Inventory getting full? You can sell your junk items in the town, or trash them straight from the inventory",
		"Have feedback for the development team? Send us your thoughts, we would love to hear them! feedback@studio.example",
		"Be careful when opening up things like chests, while the rewards can be fantastic, sometimes they might be traps!",
		"Never enter the dungeon without health potions, without proper preparations, death is a certainty!",
		"If you're a mage, remember, in order to change your active spell, you need to access the spellbook menu!",
		"Remember to assign your stat and skill points when you level up to gain the maximum combat effectiveness of your character!",
		"Injured and tired? Feel free to visit Eric in town to get patched up and fully rested!", 
		"Did you know that you can gain combat experience from Callum in town? ... for a price of course!",
		"Be careful as you approach level 75 of the dungeon, there you will face Tyler the Creator! (pun intended)",
		"In a hurry to get somewhere? Double tap on the screen to make your character sprint!",
		"Enjoying Daggervale? Make sure to like us on Facebook to get updates, news, and the chance to win prizes in our giveaways!",
		"Need to quickly get back to town? Simply press 'Go to Town' in the games pause menu!",
		"Don't forget to save your game often!",
		"Want to get around town easier? You can swim in the lake to travel around easier!",
		"Need new armor or weapons? Take a gander at Damian's smithy next to the Dungeon gate!",
		"Like Daggervale? Make sure to give us a 5-star rating and review on the marketplace!",
		"It is wise to keep your learning skill up, as this will help you level up faster as you progress in the game!",
		"The Luck skill greatly effects the amount of gold dropped from enemies, keeping this skill up will ensure a good stream of income!",
		"The Barter skill reduces the price of buying items, and increase the gold made from selling items!",
		"It is wise to determine your play style before focusing skill points to a specific a weapon skill or play style! And keeping your chosen skill high is essential!",
		"The Block skill reduces the amount of damage you take, therefore it is wise to upgrade this skill whenever possible!",
		"Using magic? If so, remember to keep your arcane skill up as this will make your spells more efficent and much more deadly!",
		"The Strength stat is the main stat for melee combat, if your character has a melee style, upgrade this stat all the time!",
		"The Magic stat is the main stat for magic spells, if your character has a magic style, upgrade this stat all the time!",
		"Vitality is the most important stat in the game, is determines the life power of your character, do not overlook the importantance of this stat!",
		"Dexterity is the main stat for ranged combat whether it be with bows or crossbows! if your character has an archer style, keep this stat high!",
		"Basic goods such as health and mana potions can be bought from Bart in town",
		"Looking for a quest? Speak to either David or Billy in town, they will always have work for you provided you're not already doing something for them!"
	};

	/// <summary>
	/// Seconds left before the next scene is loaded. Update counts it down and never resets it.
	/// </summary>
	float time = 1.5f;

	// Use this for initialization
	public void Start ()
	{
		// Restores normal time so that Time.deltaTime advances the countdown. With a time scale of
		// zero, deltaTime would be zero and the scene would never change.
		Time.timeScale = 1;
		// The integer overload of Random.Range excludes its upper bound, so the result is always a
		// valid index. For example, 34 hints give a value from 0 to 33.
		hintrnd = Random.Range(0 ,hints.Length);
	}

	public void OnGUI()
	{
		GUISizer.ScaleUI ();

		// The background is drawn first so the hint text and the loading label appear on top of
		// it.
		GUI.DrawTexture (new Rect (100, 100, 600, 280), loadingbg);
		GUI.Label(new Rect(150, 140, 500, 150), hints[hintrnd], WhiteTextSmall);

		// This rectangle lies below and to the right of the background panel, which spans x 100 to
		// 700 and y 100 to 380.
		GUI.Label(new Rect(690, 430, 125, 64), "Loading...", WhiteText);
	}

	public void Update()
	{
		// At 60 frames per second, the 1.5 second delay lasts about 90 frames.
		time -= Time.deltaTime;

		// Because time is never reset, this check passes on every frame after the delay. If the
		// scene index matches none of the cases below, nothing happens and the check keeps passing
		// each frame.
		if(time <= 0)
		{
			// Each loading scene index maps to one target: 6 to 3, 7 to 5, 8 to 1, 9 to 4 and 13
			// to 14. The checks are separate ifs, but only one can match a given index.
			if(Application.loadedLevel == 6)
				Application.LoadLevel (3);
			if(Application.loadedLevel == 7)
				Application.LoadLevel (5);
			if(Application.loadedLevel == 8)
				Application.LoadLevel (1);
			if(Application.loadedLevel == 9)
				Application.LoadLevel (4);

			if(Application.loadedLevel == 13)
				Application.LoadLevel (14);
		}
	}
}

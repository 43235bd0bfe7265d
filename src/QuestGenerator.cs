/*
 * Builds a random quest offer as one semicolon-separated string. Generate picks a greeting, a
 * quest kind, a target level near the player's current dungeon level, an item and a monster name.
 * It then assembles either the retrieve wording or the kill wording from fixed fragments and
 * appends random gold and experience rewards. Every choice comes from Unity's Random, so each call
 * gives an independent offer.
 */
using UnityEngine;
using System;


public class QuestGenerator : MonoBehaviour {

    /// <summary>
    /// Must be assigned before Generate runs, because the target level is read from its current
    /// dungeon level.
    /// </summary>
    public Player p;
    private String[] greetings = { "Greetings adventurer, might you be interested in ",
                                    "Hello, I need some help with a task, would you be interested in "};
    private String[] questType = {"retrieving an item that was stolen from me? ",
                                     "killing a monster who has been attacking innocent townsfolk? "}
;
    /// <summary>
    /// Generate stitches these fragments together by index: retrieve quests use 0, 1, 2, 4 and 5,
    /// and kill quests use 3, 1 and 2.
    /// </summary>
    private String[] questInfo = {"I am looking for ", " and is located on level ", " of the dungeon. ", "his name is ", "but be careful the item is guarded by ", " you'll have to defeat him to retrieve the item! "};

    private String[] mobNames = {
      "Toki",
      "Aspasisnasis",
      "Aragorn",
      "Razeen",
      "Quazar",
      "Akiko",
      "Eldon",
      "Orpheus",
      "Lael",
      "Lakin",
      "Phesha",
      "Raim",
      "Ozorg",
      "Berudrak",
      "Koras",
      "Thargkhi",
      "Omphus",
      "Drarend",
      "Tagrarg",
      "Toeroth",
      "Rithtrax",
      "Moranli",
      "Malphim",
      "Rethkon",
      "Tian",
      "Ilphan",
      "Saimil",
      "Ranku",
      "Cellrax",
      "Sacaror",
      "Thadpol",
      "Zaranor"
    };

    private String[] nameSuffixes = {
      "Legendary",
      "Dark Lord",
      "Corrupted",
      "Plagued",
      "Destroyer",
      "Murderer",
      "Thief",
      "Grim",
      "Punisher",
      "Daring",
      "Unafraid",
      "Tormented",
      "Coward",
      "Doughty",
      "Repulsive",
      "Grandmaster",
      "Rotting",
      "Ancient",
      "Underhanded",
      "Trapper",
      "Reaper",
      "Ravager",
      "Twisted",
      "Shady",
      "Chieftain",
      "Gloomy",
      "Distinctive",
      "Immolator",
      "Fey"
    };
    private String[] itemNames = {
      "Ring of Foresight", 
      "Necklace of Foresight",
      "Ring of Purity",
      "Necklace of Purity",
      "Ring of Light",
      "Necklace of Light",
      "Ring of Darkness",
      "Necklace of Darkness",
      "Ring of Vision",
      "Necklace of Vision",



    };

    private String[] closings = { "Are you interested?",
                                  "Can you help me?",
                                  "What do you say?",
    "I will reward you for your efforts. Deal?"};

    public String Generate() {

        String Quest = "";
        Quest += greetings[UnityEngine.Random.Range(0, greetings.Length)];
        // The integer overload of Range excludes its maximum, so this yields only 0 or 1.
        int randomQuestType = UnityEngine.Random.Range(0, 2); //0 -> retrieveItem, 1-> killMonster

        // The top bound is excluded, so a player on level 2 gets a quest on level 2, 3 or 4. A
        // result of 0 or below is raised to 1 by the next check.
        int DungeonLevel = UnityEngine.Random.Range(p.CurrentDungeonLevel, p.CurrentDungeonLevel + 3);
        if (DungeonLevel <= 0)
            DungeonLevel = 1;

        
        String item = itemNames[UnityEngine.Random.Range(0, itemNames.Length)];
        // The name and title are joined with " the ", so one name and one title combine as, for
        // example, "Toki the Grim".
        String monster = mobNames[UnityEngine.Random.Range(0, mobNames.Length)] + " the " + nameSuffixes[UnityEngine.Random.Range(0, nameSuffixes.Length)];
        String questIcon;
        

        if (randomQuestType == 0)
        {
            Quest += questType[0] + questInfo[0] + item + questInfo[1] + DungeonLevel.ToString() + questInfo[2] + questInfo[4] + monster + questInfo[5] + closings[UnityEngine.Random.Range(0, closings.Length)];
            // This short label becomes the last field of the result, for example "Retrieve Ring of
            // Light".
            questIcon = "Retrieve " + item;
        } else {
            // Kill quests still pick an item above and carry it in the item field, but their
            // wording never mentions it.
            Quest += questType[1] + questInfo[3] + monster + questInfo[1] + DungeonLevel.ToString() + questInfo[2] + closings[UnityEngine.Random.Range(0, closings.Length)];
            questIcon = "Defeat " + monster;
        }


        // Rewards scale with level: at level 3 with a roll of 2.0, Gold is 100*2*3 = 600 and
        // Experience is 50*2*3 = 300.
        int Gold = (int)(100f * UnityEngine.Random.Range(1f, 10f) * DungeonLevel);
        // The float overload spans 1 to 10 and the cast truncates, so at level 1 experience falls
        // between 50 and 500.
        int Experience = (int)(50f * UnityEngine.Random.Range(1f, 10f) * DungeonLevel);

        // Field order is text;gold;experience;type;level;item;monster;icon, and QuestHandler reads by
        // these positions.
        return Quest + ";" + Gold.ToString() + ";" + Experience.ToString() + ";" + randomQuestType.ToString() + ";" + DungeonLevel.ToString() + ";" + item + ";" + monster + ";" + questIcon;
    }
}

using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Attached to a quest monster; its destruction once killed marks quest questID done and drops the
/// item for retrieve quests.
/// </summary>
public class QuestHandler : MonoBehaviour
{
    public int questID;
    String[] quests;
    String[] questData;

    String iconID;

    Player p;
    private void Start()
    {
        p = GameObject.Find("PlayerScript").GetComponent<Player>();
    }

    private void OnDestroy()
    {
        // A level change or quit destroys a living monster too; only its death completes the quest.
        if (GetComponent<NPCHandler>().alive)
        {
            return;
        }
        FloatingNum fn = GameObject.Find("Player").AddComponent<FloatingNum>();
        fn.isCustom = true;
        fn.text = "Quest Completed!";

        // Quests are stored as records joined by '|', each with ';'-separated fields as made by
        // QuestGenerator.
        quests = p.questData.Split('|');
        questData = quests[questID].Split(';');


        // Drop item if it is a retrieve quest
        if(questData[3] == "0")
        {

            // Rings and necklaces drop with different icon ids.
            if (questData[5].Contains("Ring"))
            {
                iconID = "114";
            }
            else
            {
                iconID = "115";
            }
            // Item will drop on floor once quest is retrieved

            p.DropItem(questData[5] + "," + iconID +",9,0,0,1,100:20,1", new Vector3(transform.position.x,transform.position.y - 1,transform.position.z));
            Debug.Log("Quest item dropped!");

        }
        // Writes a completion flag into field 9, so the stored record must already hold at least
        // ten fields.
        questData[9] = "1";

        List<String> questList = new List<String>(quests);
        // Replaces the record in place so other quests keep their indexes.
        questList.RemoveAt(questID);
        questList.Insert(questID, String.Join(";", questData));

        p.questData = String.Join("|", questList.ToArray());
        
    }




}

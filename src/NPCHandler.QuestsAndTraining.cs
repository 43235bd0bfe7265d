using UnityEngine;
using System.Collections.Generic;

public partial class NPCHandler : MonoBehaviour {
		
		/////////////////////////////////

	//Displays the Window when you interact with CrystalActive
	private void CrystalWin (int winID) 
	{
		
		// This handles both the back key and the close button. backPressed is cleared so the next
		// window does not close at once.
		if (hud.backPressed == true || GUI.Button( new Rect(770, 27, 32, 32), exitButton, "PlainText" )){
			hud.Menus = 0;
			UnPauseGame();
			CrystalActive = false;
			AudioSource.PlayClipAtPoint (storeSfx[2], GameObject.Find("Camera").transform.position);
			inter.canInteract = true;
			
			hud.backPressed = false;
		}
		
		int recordIndex = 0;
		bool CheckQuest = false;
		bool CorrectQuestItem = false;
		itemQuest = false;
		
		string[] myQuests = player.questData.Split('|');
		
		string[] questCheck = crystalQuest.Split(';');
		
			foreach(string quest in myQuests)
			{
				if(quest != string.Empty)
				{
					string[] quests = quest.Split(';');
					
					// A quest record is a ';' list. Index 1 is gold, 2 is XP, 3 is "0" for an item
					// quest, 5 is the item name, 8 is the giver id and 9 is the completion flag.
					// Accept appends the last two, so crystalQuest must hold exactly eight fields
					// for the giver id to land at index 8.
					if(quests[8] == "0")							 // Is this a quest about me?
					{
						CheckQuest = true;
						
						if(quests[3] == "0")                          // Is this quest about an item?
						{
							itemQuest = true;
						}
						
						if(CheckQuest == true && quests[9] == "1")    // Is the quest complete?
						{
							// recordIndex counts every entry, empty ones included, so questID matches
							// the index in myQuests that RemoveAt uses later. If several records
							// match, the last complete one wins.
							questID = recordIndex;						 // store the array ID for this quest
							CorrectQuestItem = true;
							
							if(!player.CheckForItem(quests[5]) && itemQuest)            //Don't have the item? Can't Compelte the quest.
							{
								CorrectQuestItem = false;
							}
						}
						
					}
				
				}
			recordIndex += 1;
			}
		
			if(CheckQuest)
			{
				if(CorrectQuestItem)
				{
					//these are the rewards for the specific quest this player has completed.
					string[] myQuestReward = myQuests[questID].Split(';');

					//Displays the Quests Info, Gold and XP Rewards
					GUI.Label( new Rect (70, 100, 660, 280), "I see you have completed your task! That is very good news indeed! Here is your reward as promised.\n\nRewards:\nGold: " + 		 myQuestReward[1] + "\nExperience: " + myQuestReward[2], "PlainText");

					//UI Navgation Stuff...
					if (GUI.Button( new Rect (540,410,200,64), "Complete Quest")) 
					{
						//Is this a quest that needs to remove an item too
						if(itemQuest)
						{
							string[] myItems = player.playerItems.Split('|');
							
							int itemIndex = 0;
							
							foreach(string items in myItems)
							{
								string[] myItem = items.Split(',');
								
								
								if(myItem[0] == myQuestReward[5])
								{
									//Removes the item from the player and destroys it
									player.RemoveItem(itemIndex);
									Debug.Log("Removed item!");
									break;
								}	
							itemIndex += 1;
							}
						
						}
						
						// Gold and XP are parsed from the record text. A non-numeric field throws
						// before the quest is removed or the game saved.
						player.AddGold(System.Convert.ToInt32(myQuestReward[1]));
						player.AddXP(System.Convert.ToInt32(myQuestReward[2]));
								
						//Removes the Quest from the Player class.
						List<string> questList = new List<string>(myQuests);
						// questData is rebuilt from the same split that chose questID, so the
						// record removed is the one whose rewards were just paid.
						questList.RemoveAt(questID);
									
						player.questData = string.Join("|", questList.ToArray());
									
						//Sound effect, Quest giver active not active
							
						CrystalActive = false;
						AudioSource.PlayClipAtPoint (storeSfx[2], GameObject.Find("Camera").transform.position);
						inter.canInteract = true;
						
						player.questsFinished += 1;
						// Saving comes after the rewards, the quest removal and the finished
						// count, so the save holds all of them together.
						destiny.SaveGame();

						//Sets the NPCs Menu to false
						UnPauseGame();
						hud.Menus = 0;
					}
				}
				else
				{
				
					//Displays the Quests Info, Gold and XP Rewards
					GUI.Label( new Rect (70, 100, 660, 280), "Come back when you're finished with the task I already gave you.", "PlainText");

			if (GUI.Button( new Rect (540,410,200,64), "Okay")) {
				CrystalActive = false;
				AudioSource.PlayClipAtPoint (storeSfx[2], GameObject.Find("Camera").transform.position);
				inter.canInteract = true;
				
				UnPauseGame();
				hud.Menus = 0;
			}
				
				}
			
			}
			else
			{
				//Displays the Quests Info, Gold and XP Rewards
				GUI.Label( new Rect (70, 100, 660, 280), questCheck[0], "PlainText");
				GUI.Label( new Rect (70, 290, 660, 40), "Gold Reward: " + questCheck[1], "PlainText");
				GUI.Label( new Rect (70, 330, 660, 40), "Experience Reward: " + questCheck[2], "PlainText");

			
			//UI Navgation Stuff...
			if (GUI.Button( new Rect (540,410,200,64), "Refuse")) {
				CrystalActive = false;
				AudioSource.PlayClipAtPoint (storeSfx[2], GameObject.Find("Camera").transform.position);
				inter.canInteract = true;
				UnPauseGame();
				hud.Menus = 0;
			}
				
				// Splitting an empty questData gives one empty entry, so the log counts as full
				// only when three quests are held.
				if(myQuests.Length != 3)
				{
					if (GUI.Button( new Rect (70,410,350,64), "Accept")) {
						// Player class quest data
						if(player.questData != string.Empty)
						{
							// The '|' separator is added only when other quests exist, so no empty
							// entry starts the log. ";0;0" adds giver id 0 and a completion flag
							// that is not yet set.
							player.questData += "|" + crystalQuest + ";0;0";
						}
						else
						{
							player.questData += crystalQuest + ";0;0";
						}
					}
				}
				else
				{
					GUI.Label( new Rect (70, 410, 350, 64), "Quest Log is Full.", "PlainText");
				}
			}
			
			
	}

	private void DavidWin (int winID) 
	{
		
		if (hud.backPressed == true || GUI.Button( new Rect(770, 27, 32, 32), exitButton, "PlainText")){
			hud.Menus = 0;
			UnPauseGame();
			DavidActive = false;
			AudioSource.PlayClipAtPoint (storeSfx[2], GameObject.Find("Camera").transform.position);
			inter.canInteract = true;
			hud.backPressed = false;
		}
		
		int recordIndex = 0;
		bool CheckQuest = false;
		bool CorrectQuestItem = false;
		itemQuest = false;
		
		string[] myQuests = player.questData.Split('|');
		
		string[] questCheck = davidQuest.Split(';');
		
			foreach(string quest in myQuests)
			{
				if(quest != string.Empty)
				{
					string[] quests = quest.Split(';');
					
					// Giver id 1 marks David's quests. The index rules match those in CrystalWin.
					if(quests[8] == "1")							 // Is this a quest about me?
					{
						CheckQuest = true;
						
						if(quests[3] == "0")                          // Is this quest about an item?
						{
							itemQuest = true;
						}
						
						if(CheckQuest == true && quests[9] == "1")    // Is the quest complete?
						{
							questID = recordIndex;						 // store the array ID for this quest
							CorrectQuestItem = true;
							
							if(!player.CheckForItem(quests[5]) && itemQuest)            //Don't have the item? Can't Compelte the quest.
							{
								CorrectQuestItem = false;
							}
						}
						
					}
				
				}
			recordIndex += 1;
			}
		
			if(CheckQuest)
			{
				if(CorrectQuestItem)
				{
					//these are the rewards for the specific quest this player has completed.
					string[] myQuestReward = myQuests[questID].Split(';');

					//Displays the Quests Info, Gold and XP Rewards
					GUI.Label( new Rect (70, 100, 660, 280), "I see you have completed your task! That is very good news indeed! Here is your reward as promised.\n\nRewards:\nGold: " + 		 myQuestReward[1] + "\nExperience: " + myQuestReward[2], "PlainText");

					//UI Navgation Stuff...
					if (GUI.Button( new Rect (540,410,200,64), "Complete Quest")) 
					{
						//Is this a quest that needs to remove an item too
						if(itemQuest)
						{
							string[] myItems = player.playerItems.Split('|');
							
							int itemIndex = 0;
							
							foreach(string items in myItems)
							{
								string[] myItem = items.Split(',');
								
								
								if(myItem[0] == myQuestReward[5])
								{
									//Removes the item from the player and destroys it
									player.RemoveItem(itemIndex);
									Debug.Log("Removed item!");
									break;
								}	
							itemIndex += 1;
							}
						
						}
						
						player.AddGold(System.Convert.ToInt32(myQuestReward[1]));
						player.AddXP(System.Convert.ToInt32(myQuestReward[2]));
								
						//Removes the Quest from the Player class.
						List<string> questList = new List<string>(myQuests);
						questList.RemoveAt(questID);
									
						player.questData = string.Join("|", questList.ToArray());
									
						//Sound effect, Quest giver active not active
							
						DavidActive = false;
						AudioSource.PlayClipAtPoint (storeSfx[2], GameObject.Find("Camera").transform.position);
						inter.canInteract = true;

						player.questsFinished += 1;
						destiny.SaveGame();
						
						//Sets the NPCs Menu to false
						UnPauseGame();
						hud.Menus = 0;
					}
				}
				else
				{
				
					//Displays the Quests Info, Gold and XP Rewards
					GUI.Label( new Rect (70, 100, 660, 280), "Come back when you're finished with the task I already gave you.", "PlainText");

			if (GUI.Button( new Rect (540,410,200,64), "Okay")) {
				DavidActive = false;
				AudioSource.PlayClipAtPoint (storeSfx[2], GameObject.Find("Camera").transform.position);
				inter.canInteract = true;
				
				UnPauseGame();
				hud.Menus = 0;
			}
				
				}
			
			}
			else
			{
				//Displays the Quests Info, Gold and XP Rewards
				GUI.Label( new Rect (70, 100, 660, 280), questCheck[0], "PlainText");
				GUI.Label( new Rect (70, 290, 660, 40), "Gold Reward: " + questCheck[1], "PlainText");
				GUI.Label( new Rect (70, 330, 660, 40), "Experience Reward: " + questCheck[2], "PlainText");

			
			//UI Navgation Stuff...
			if (GUI.Button( new Rect (540,410,200,64), "Refuse")) {
				DavidActive = false;
				AudioSource.PlayClipAtPoint (storeSfx[2], GameObject.Find("Camera").transform.position);
				inter.canInteract = true;
				UnPauseGame();
				hud.Menus = 0;
			}
				
				// The log counts as full only at three entries, as in CrystalWin.
				if(myQuests.Length != 3)
				{
					if (GUI.Button( new Rect (70,410,350,64), "Accept")) {
						// Player class quest data
						if(player.questData != string.Empty)
						{
							// ";1;0" adds giver id 1 and a completion flag that is not yet set.
							player.questData += "|" + davidQuest + ";1;0";
						}
						else
						{
							player.questData += davidQuest + ";1;0";
						}
					}
				}
				else
				{
					GUI.Label( new Rect (70, 410, 350, 64), "Quest Log is Full.", "PlainText");
				}
			}
			
			
	}
	
	//Reys Actual Quest
	private void ReyWin (int winID) 
	{
		if(hud.backPressed == true || GUI.Button( new Rect(770, 27, 32, 32), exitButton, "PlainText") ){
			hud.Menus = 0;
			UnPauseGame();
			ReyActive = false;
			AudioSource.PlayClipAtPoint (storeSfx[2], GameObject.Find("Camera").transform.position);
			inter.canInteract = true;
			
			hud.backPressed = false;
		}
		
		string[] myQuests = player.questData.Split('|');
		
		int recordIndex = 0;
		bool CheckQuest = false;
		bool CorrectQuestItem = false;

		// This local questID hides the field, so Rey's lookup does not change the value used by
		// the other windows.
		int questID = 0;

			foreach(string quest in myQuests)
			{
				if(quest != string.Empty)
				{
					string[] quests = quest.Split(';');
					
					// Giver id 2 marks Rey's quest. No item is checked here; completion depends
					// only on index 9.
					if(quests[8] == "2")							 // Is this a quest about me?
					{
						questID = recordIndex;						 // store the array ID for this quest

						CheckQuest = true;
						
						if(quests[9] == "1")    // Is the quest complete?
						{
							CorrectQuestItem = true;
						}
						
					}
				
				}
				recordIndex += 1;
			}
		
			if(CheckQuest)
			{
				if(CorrectQuestItem)
				{
					//these are the rewards for the specific quest this player has completed.
					string[] myQuestReward = myQuests[questID].Split(';');

					//Displays the Quests Info, Gold and XP Rewards
					GUI.Label( new Rect (70, 100, 660, 280), "I have heard news that Tyler the Creator has been defeated, this is excellent news! Here is the lump sum of gold I promised as reward!\n\nAnd as an extra reward, here is a family heirloom of mine, the 'Ring of Secrets'! It is said to contain a very magical power you can't find anywhere else! But sadly I could never figure it out! Perhaps you'll have more luck!\n\nRewards:\nGold: " + 		 myQuestReward[1] + "\nExperience: " + myQuestReward[2], "PlainText");

					//UI Navgation Stuff...
					if (GUI.Button( new Rect (540,410,200,64), "Complete Quest")) 
					{
						
						player.AddGold(System.Convert.ToInt32(myQuestReward[1]));
						player.AddXP(System.Convert.ToInt32(myQuestReward[2]));
						// The ring is granted as a raw item string in the format AddItem takes.
						player.AddItem("Ring of Secrets,114,5,0,0,1,1:1,1");
								
						//Removes the Quest from the Player class.
						List<string> questList = new List<string>(myQuests);
						questList.RemoveAt(questID);
									
						player.questData = string.Join("|", questList.ToArray());
									
						//Sound effect, Quest giver active not active
							
						ReyActive = false;
						AudioSource.PlayClipAtPoint (storeSfx[2], GameObject.Find("Camera").transform.position);
						inter.canInteract = true;
						
						player.questsFinished += 1;
						
						// The achievement is toggled before saving so it is stored with the
						// reward.
						player.ToggleAchievement(39);
						destiny.SaveGame();
						
						//Sets the NPCs Menu to false
						UnPauseGame();
						hud.Menus = 0;
					}
				}
				else
				{
				
					//Displays the Quests Info, Gold and XP Rewards
					GUI.Label( new Rect (70, 100, 660, 280), "Come back when you have defeated Tyler on level 75 of the dungeon!", "PlainText");

			if (GUI.Button( new Rect (540,410,200,64), "Okay")) {
				ReyActive = false;
				AudioSource.PlayClipAtPoint (storeSfx[2], GameObject.Find("Camera").transform.position);
				inter.canInteract = true;
				
				UnPauseGame();
				hud.Menus = 0;
			}
				
				}	
			}
			else
			{
				//Displays the Quests Info, Gold and XP Rewards
				GUI.Label( new Rect (70, 100, 660, 280), "You have already successfully defeated Tyler the Creator!\n\nHowever, danger and riches still remain in the dungeon, and if you're looking for more quests, I hear David and Billy are always looking for help!", "PlainText");

				
				if (GUI.Button( new Rect (540,410,200,64), "Good to know!")) {
					ReyActive = false;
					AudioSource.PlayClipAtPoint (storeSfx[2], GameObject.Find("Camera").transform.position);
					inter.canInteract = true;
					
					UnPauseGame();
					hud.Menus = 0;
				}
				
			}
	}
	
	//Callums Training Quest
	private void CallumWin (int winID) 
	{
		if(hud.backPressed == true || GUI.Button( new Rect(770, 27, 32, 32), exitButton, "PlainText") ){
			hud.Menus = 0;
			UnPauseGame();
			CallumActive = false;
			AudioSource.PlayClipAtPoint (storeSfx[2], GameObject.Find("Camera").transform.position);
			inter.canInteract = true;
			
			hud.backPressed = false;
		}
		
		GUI.DrawTexture(new Rect (300,40,200,30), goldBg);
		GUI.DrawTexture(new Rect (305,40,30,30), goldIcon);
		// The "n0" format shows the gold total with group separators and no decimals.
		GUI.Label(new Rect (360,40,250,30), player.totalGold.ToString("n0"), goldFont);               //Player Gold
		
		// Each barter skill point adds 5% to the divisor. With barterSkill 10 the price is 10000 /
		// 1.5 = 6666.67, which Convert.ToInt32 rounds to 6667.
		int TrainingPrice = System.Convert.ToInt32(10000 / (player.barterSkill * 0.05f + 1));
		// Each learning skill point adds 5% to the return. With learningSkill 10 the return is 500
		// * 1.5 = 750.
		int TrainingReturn = System.Convert.ToInt32(500 * (player.learningSkill * 0.05f + 1));
		
		// The price floor of 500 is reached at barterSkill 380, since 10000 / (380 * 0.05 + 1) =
		// 500.
		if(TrainingPrice <= 500)
		{
			TrainingPrice = 500;
		}
		
		// The return cap of 2000 is reached at learningSkill 60, since 500 * (60 * 0.05 + 1) =
		// 2000.
		if(TrainingReturn >= 2000)
		{
			TrainingReturn = 2000;
		}
		
		// CODE FOR DEDUCTING AND GIVING GOLD AND XP

		GUI.Label( new Rect (70, 100, 660, 280), "Greetings fellow adventurer! My name is Callum, I am the towns strongest warrior, and was once an adventurer like you, but then I took a fireball to the knee.\n\n Now I just offer my experience to fellow adventures such as yourself... for a small fee of course! Interested?", "PlainText");

						// The button label shows the clamped values that will actually be charged
						// and given.
						if (GUI.Button( new Rect (70,410,350,64), TrainingReturn.ToString() + " EXP for " + TrainingPrice.ToString() +  " GOLD")) 
						{
							// Gold and XP change only when the player can pay the full price.
							// Otherwise only the failure sound plays and moneyActive is set.
							if(player.totalGold >= TrainingPrice)
							{
								player.DeductGold(TrainingPrice);
								player.AddXP(TrainingReturn);
								AudioSource.PlayClipAtPoint (storeSfx[1], GameObject.Find("Camera").transform.position);         //Sound Effect for purchasing
							}
							else
							{
								AudioSource.PlayClipAtPoint (storeSfx[11], GameObject.Find("Camera").transform.position);         //Sound Effect for not enough gold
								moneyActive = true;
							}
						}
						
		if (GUI.Button( new Rect (540,410,200,64), "No thanks.")) 
		{
			CallumActive = false;
			AudioSource.PlayClipAtPoint (storeSfx[2], GameObject.Find("Camera").transform.position);
			inter.canInteract = true;
			
			UnPauseGame();
			hud.Menus = 0;
		}

	}
}

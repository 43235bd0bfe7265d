/*
 * Draws three IMGUI window bodies: a general store that buys and sells items, a dungeon gate
 * prompt, and a talking door that leads to a hidden scene. Each takes a window ID and runs on
 * every GUI pass, so a click is handled in the same pass that draws its button. Store stock in
 * kristinItems and the player's items in player.playerItems share one format. Records are
 * separated by '|' and fields by ','. The fields are name, icon index, type id, value, stack flag,
 * quantity, a ';' list of id:value stats, and a button style index. Every close path resets
 * hud.Menus, unpauses, clears its active flag, plays a sound and sets inter.canInteract again.
 */
using UnityEngine;

public partial class NPCHandler : MonoBehaviour {

	void KristinWin(int winID)
	{
		//Gui Bg
		GUI.DrawTexture(new Rect(300, 40, 200, 30), goldBg);
		GUI.DrawTexture(new Rect(305, 40, 30, 30), goldIcon);
		GUI.Label(new Rect(360, 40, 250, 30), player.totalGold.ToString("n0"), goldFont);
		// The exit button or a back press closes the store. backPressed is cleared here so the
		// same press does not close again or reach another handler.
		if (hud.backPressed || GUI.Button(new Rect(770, 27, 32, 32), exitButton, "PlainText"))
		{
			hud.Menus = 0;
			UnPauseGame();
			KristinActive = false;
			AudioSource.PlayClipAtPoint(storeSfx[2], GameObject.Find("Camera").transform.position);
			inter.canInteract = true;
			hud.backPressed = false;
		}
		
		// Menus is this window's own page (0 is greeting, 1 is trade). hud.Menus is a separate
		// value that gets zeroed on close.
		if(Menus == 0)
		{
			GUI.Label(new Rect(70, 100, 660, 280), "Greetings traveller, I am Bart, the towns general store keeper, I can provide you with basic needs such as potions\n\nWould you like to see what I have to offer?", "PlainText"); 
			if(GUI.Button(new Rect(70, 410, 200, 64), "Yes Please!"))
			{
				// This changes only the page. The game stays paused and the window stays open.
				Menus = 1;
				AudioSource.PlayClipAtPoint(storeSfx[2], GameObject.Find("Camera").transform.position);
			}
			if(GUI.Button(new Rect(540, 410, 200, 64), "No thanks."))
			{
				hud.Menus = 0;
				UnPauseGame();
				KristinActive = false;
				AudioSource.PlayClipAtPoint(storeSfx[2], GameObject.Find("Camera").transform.position);
				inter.canInteract = true;
			}
		}
		
		if(Menus == 1)
		{
			// slot counts grid cells in row-major order and is shared by whichever grid runs. Only
			// one page runs per pass, so it starts at 0 for that grid.
			int slot = 0;
			string[] inventoryItems = player.playerItems.Split('|');
			
			// The tabs and panel sit right of the grid. They start at ButtonWidth * InvCols + 60
			// and fill the width up to 40 px short of 800.
			InvPage = GUI.Toolbar(new Rect(ButtonWidth * InvCols + 60, 100, 800 - ButtonWidth * InvCols - 100, 50), InvPage, InvOps);
			
			GUI.Box(new Rect(ButtonWidth * InvCols + 60, 150, 800 - ButtonWidth * InvCols - 100, 305), string.Empty);
			
			if (InvPage == 0)
			{
				for(int y = 0; y < InvRows; y++)
				{
					for(int x = 0; x < InvCols; x++)
					{
						//Inventory
						string[] shopItems = kristinItems.Split('|');
						// Splitting an empty string still yields one empty record, so the empty
						// check stops that record from being parsed as an item.
						if(slot < shopItems.Length && kristinItems != string.Empty)
						{
							string[] shopItem = shopItems[slot].Split(',');
							// Fields 1 and 7 pick the icon and button style, so a record with too
							// few fields or a non-numeric index throws here.
							if (GUI.Button(new Rect(50 + x * ButtonWidth, 100 + y * ButtonHeight, ButtonWidth, ButtonHeight), itemIcons[System.Convert.ToInt32(shopItem[1])], InvButtonz[System.Convert.ToInt32(shopItem[7])]))
							{
								AudioSource.PlayClipAtPoint(storeSfx[3], GameObject.Find("Camera").transform.position);
								BuyitemStats = string.Empty;
								// slotID is shared with the sell grid, so its selection is dropped.
								itemName = string.Empty;
								// At this point slotID equals slot, so it indexes shopItems
								// directly.
								slotID = x + y * InvCols;
								BuyitemName = shopItem[0];
								BuyitemType = player.GetType(System.Convert.ToInt32(shopItem[2]));
								
								// The listed value is divided by (barter * 0.05 + 1) and then
								// never allowed above the listed value. For example, barter 10
								// gives a factor of 1.5, so 300 becomes 200.
								BuyitemValue = System.Convert.ToInt32(System.Convert.ToSingle(shopItem[3]) / (player.barterSkill * 0.05f + 1f));
								
								// The cap only matters if barterSkill is below zero, because then
								// the factor falls under 1 and the price would rise above the
								// listed value.
								if(BuyitemValue > System.Convert.ToInt32(shopItem[3]))
								{
									BuyitemValue = System.Convert.ToInt32(shopItem[3]);
								}
								
								Debug.Log("Orginal Value: " + System.Convert.ToInt32(shopItem[3]) + " Barter Stat: " + player.barterSkill + " Discount/Markup: " + (player.barterSkill * 0 + 1f) + " Price after Discount/Markup: " + (System.Convert.ToInt32(shopItem[3]) * (player.barterSkill * 0 + 1f)));
								
								// This keeps the raw record and the listed value of the chosen
								// stock entry.
								itemData = shopItems[slotID];
								itemCost = System.Convert.ToInt32(shopItem[3]);
								// For an empty stats field, Split returns one empty string that
								// matches no id, so the stats text stays empty. Ids not listed
								// below add nothing.
								string[] tempStats = shopItem[6].Split(';');
								foreach(string o in tempStats)
								{
									string[] stats = o.Split(':');
									if(stats[0] == "0" ) // Damage
									{
										BuyitemStats += "Damage: " + stats[1] + "\n";
									}
									if(stats[0] == "1")  // Defence
									{
										BuyitemStats += "Defence: " + stats[1] + "\n";
									}
									if(stats[0] == "2")  // Strength
									{
										BuyitemStats += "Strength: " + stats[1] + "\n";
									}
									if(stats[0] == "3")  // Magic
									{
										BuyitemStats += "Magic: " + stats[1] + "\n";
									}
									if(stats[0] == "4")  // Dexterity
									{
										BuyitemStats += "Dexterity: " + stats[1] + "\n";
									}
									if(stats[0] == "5")  // Vitality
									{
										BuyitemStats += "Vitality: " + stats[1] + "\n";
									}
									if(stats[0] == "10") // Fire Damage/Defence
									{
										BuyitemStats += "Fire Dmg/Def: " + stats[1] + "\n";
									}
									if(stats[0] == "11")  // Shock Damage/Defence
									{
										BuyitemStats += "Shock Dmg/Def: " + stats[1] + "\n";
									}
									if(stats[0] == "12")  // Earth Damage/Defence
									{
										BuyitemStats += "Earth Dmg/Def: " + stats[1] + "\n";
									}
									if(stats[0] == "13")  // Water Damage/Defence
									{
										BuyitemStats += "Water Dmg/Def: " + stats[1] + "\n";
									}
									if(stats[0] == "14")  // Barter
									{
										BuyitemStats += "Barter: " + stats[1] + "\n";
									}
									if(stats[0] == "15")  // Learning
									{
										BuyitemStats += "Learning: " + stats[1] + "\n";
									}
									if(stats[0] == "16")  // Bow
									{
										BuyitemStats += "Bow: " + stats[1] + "\n";
									}
									if(stats[0] == "17")  // Luck
									{
										BuyitemStats += "Luck: " + stats[1] + "\n";
									}
									if(stats[0] == "18")  // Critical Strike
									{
										BuyitemStats += "Crit. Strike: " + stats[1] + "\n";
									}
									if(stats[0] == "19")  // Attack Magic
									{
										BuyitemStats += "Attack Magic: " + stats[1] + "\n";
									}
									if(stats[0] == "20")  // Blocking
									{
										BuyitemStats += "Blocking: " + stats[1] + "\n";
									}
									// Ids 6 and 7 show fixed percentage text and ignore the stored
									// number.
									if(stats[0] == "6")  // Health
									{
										BuyitemStats += "Health: 60%\n";
									}
									if(stats[0] == "7")  // Mana
									{
										BuyitemStats += "Mana: 30%\n";
									}
								}
							}
							
							// A stack flag of "1" marks a stackable item. Its quantity from field
							// 5 is drawn over the button.
							if (shopItem[4] == "1")
							{
								itemQuan = System.Convert.ToInt32(shopItem[5]);
								GUI.Label(new Rect(50 + x * ButtonWidth, 100 + y * ButtonHeight, ButtonWidth, ButtonHeight), shopItem[5], QuanLabel);
							} 
						} else {
							// Cells past the last record are drawn as empty slots with the plain
							// inventory style.
							GUI.Label(new Rect(50 + x * ButtonWidth, 100 + y * ButtonHeight, ButtonWidth, ButtonHeight), string.Empty, InvButton);
						}
						slot++;
					}
				}
				// The detail panel shows only after an item has been picked. The buy fields keep
				// their values between passes until another shop item is clicked.
				if(BuyitemName != string.Empty)
				{
					GUI.Label(new Rect(ButtonWidth * InvCols + 75, 160, 800, 20), BuyitemName, "PlainText");
					GUI.Label(new Rect(ButtonWidth * InvCols + 75, 200, 800, 20), BuyitemType, "LightText");
					GUI.Label(new Rect(ButtonWidth * InvCols + 75, 240, 800, 20), "Value: " + BuyitemValue, "LightText");
					GUI.Label(new Rect(ButtonWidth * InvCols + 75, 260, 800, 50), BuyitemStats, "LightText");
					
					// With too little gold, the Buy button is replaced by a label. Each click buys
					// one unit, and the selection stays, so repeated clicks keep buying at the
					// same price.
					if(player.totalGold >= BuyitemValue)
					{
						if(GUI.Button(new Rect(ButtonWidth * InvCols + 210, 410, (800 - ButtonWidth * InvCols - 100) / 2, 50), "Buy"))
						{
							// Only these two exact names raise a counter. DeductGold runs for
							// whatever item is selected.
							if(BuyitemName == "Health Potion")
							{
								player.healthPots++;
							} else if(BuyitemName == "Mana Potion")
							{
								player.manaPots++;
							}
							player.DeductGold(BuyitemValue);
							AudioSource.PlayClipAtPoint(storeSfx[1], GameObject.Find("Camera").transform.position);
						}
					} else {
						GUI.Label(new Rect(ButtonWidth * InvCols + 200, 410, (800 - ButtonWidth * InvCols - 100) / 2, 50), "Cannot Afford!", "PlainText");
					}
				}
			}
			
			
			if (InvPage == 1)
			{
				
				// The sell panel is handled before the grid. A sale made here changes playerItems,
				// but the grid below still draws from this pass's snapshot. The new contents show
				// on the next pass.
				if(itemName != string.Empty)
				{
					GUI.Label(new Rect(ButtonWidth * InvCols + 75, 160, 800, 20), itemName, "PlainText");
					GUI.Label(new Rect(ButtonWidth * InvCols + 75, 200, 800, 20), itemType, "LightText");
					GUI.Label(new Rect(ButtonWidth * InvCols + 75, 240, 800, 20), "Value: " + itemValue, "LightText");
					GUI.Label(new Rect(ButtonWidth * InvCols + 75, 260, 800, 20), itemStats, "LightText");
					
					if(GUI.Button(new Rect(ButtonWidth * InvCols + 60, 400, (800 - ButtonWidth * InvCols - 100) / 2, 64), "Sell"))
					{
						// inventoryItems was split from playerItems at the top of this pass, before
						// any change made in this frame, so slotID indexes that snapshot.
						string[] soldItem = inventoryItems[slotID].Split(',');
						if (soldItem[4] == "1")
						{
							// A stack of one is removed outright. A larger stack loses one unit,
							// and the record is written back by rejoining the snapshot.
							if(System.Convert.ToInt32(soldItem[5]) == 1)
							{
								player.RemoveItem(slotID);
								player.AddGold(itemValue);
							} else {
								// For example, a quantity field of "5" becomes "4". The rest of
								// the record and every other record are rejoined unchanged into
								// playerItems.
								int x = System.Convert.ToInt32(soldItem[5]);
								x--;
								soldItem[5] = x.ToString();
								player.AddGold(itemValue);
								inventoryItems[slotID] = string.Join(",", soldItem);
								player.playerItems = string.Join("|", inventoryItems);
							}
						} else {
							// Only non-stackable sales raise itemsSold. The achievement checks use
							// exact counts, so each one fires on the sale that reaches 100, 500 or
							// 1000.
							player.AddGold(itemValue);
							player.RemoveItem(slotID);
							
							player.itemsSold++;
							
							if(player.itemsSold == 100)
							{
								player.ToggleAchievement(0);
							}
							if(player.itemsSold == 500)
							{
								player.ToggleAchievement(1);
							}
							if(player.itemsSold == 1000)
							{
								player.ToggleAchievement(2);
							}
						}
						// Clearing itemName hides the panel, so the next sale needs a fresh pick
						// from the updated list. This matters because after RemoveItem the old
						// slotID may point at a different record.
						itemName = string.Empty;
						AudioSource.PlayClipAtPoint(storeSfx[1], GameObject.Find("Camera").transform.position);
					}
				}
				
				for(int y = 0; y < InvRows; y++)
				{
					for(int x = 0; x < InvCols; x++)
					{
						//Player Inventory
						if(slot < inventoryItems.Length && player.playerItems != string.Empty)
						{
							string[] playerItem = inventoryItems[slot].Split(',');
							//Player Item
							if (GUI.Button(new Rect(50 + x * ButtonWidth, 100 + y * ButtonHeight, ButtonWidth, ButtonHeight), itemIcons[System.Convert.ToInt32(playerItem[1])], InvButtonz[System.Convert.ToInt32(playerItem[7])]))
							{
								AudioSource.PlayClipAtPoint(storeSfx[3], GameObject.Find("Camera").transform.position);
								itemStats = string.Empty;
								// This sets the selection that the Sell branch above reads on a
								// later pass.
								slotID = x + y * InvCols;
								itemName = playerItem[0];
								itemType = player.GetType(System.Convert.ToInt32(playerItem[2]));
								
								// The sale price is half the listed value times (barter * 0.05 +
								// 1), capped at the listed value. For example, value 300 at barter
								// 10 gives 150 * 1.5 = 225. Barter 30 gives 375, which is capped
								// to 300. Convert.ToInt32 rounds the float to the nearest integer.
								itemValue = System.Convert.ToInt32((System.Convert.ToSingle(playerItem[3]) / 2f) * (player.barterSkill * 0.05f + 1f));
								
								if(itemValue > System.Convert.ToInt32(playerItem[3])) //Don't allow the player to markup goods
								{
									itemValue = System.Convert.ToInt32(playerItem[3]);
								}
								
								Debug.Log("Orginal Value: " + System.Convert.ToInt32(playerItem[3]) + " Barter Stat: " + player.barterSkill + " Discount/Markup: " + (player.barterSkill * 0.05f + 1f) + " Price after Discount/Markup: " + (System.Convert.ToInt32((System.Convert.ToSingle(playerItem[3]) / 2f) * (player.barterSkill * 0.05f + 1f))));
								
								string[] tempStats = playerItem[6].Split(';');
								foreach(string o in tempStats)
								{
									string[] stats = o.Split(':');
									if(stats[0] == "0" ) // Damage
									{
										itemStats += "Damage: " + stats[1] + "\n";
									}
									if(stats[0] == "1")  // Defence
									{
										itemStats += "Defence: " + stats[1] + "\n";
									}
									if(stats[0] == "2")  // Strength
									{
										itemStats += "Strength: " + stats[1] + "\n";
									}
									if(stats[0] == "3")  // Magic
									{
										itemStats += "Magic: " + stats[1] + "\n";
									}
									if(stats[0] == "4")  // Dexterity
									{
										itemStats += "Dexterity: " + stats[1] + "\n";
									}
									if(stats[0] == "5")  // Vitality
									{
										itemStats += "Vitality: " + stats[1] + "\n";
									}
									if(stats[0] == "10") // Fire Damage/Defence
									{
										itemStats += "Fire Dmg/Def: " + stats[1] + "\n";
									}
									if(stats[0] == "11")  // Shock Damage/Defence
									{
										itemStats += "Shock Dmg/Def: " + stats[1] + "\n";
									}
									if(stats[0] == "12")  // Earth Damage/Defence
									{
										itemStats += "Earth Dmg/Def: " + stats[1] + "\n";
									}
									if(stats[0] == "13")  // Water Damage/Defence
									{
										itemStats += "Water Dmg/Def: " + stats[1] + "\n";
									}
									if(stats[0] == "14")  // Barter
									{
										itemStats += "Barter: " + stats[1] + "\n";
									}
									if(stats[0] == "15")  // Learning
									{
										itemStats += "Learning: " + stats[1] + "\n";
									}
									if(stats[0] == "16")  // Bow
									{
										itemStats += "Bow: " + stats[1] + "\n";
									}
									if(stats[0] == "17")  // Luck
									{
										itemStats += "Luck: " + stats[1] + "\n";
									}
									if(stats[0] == "18")  // Critical Strike
									{
										itemStats += "Crit. Strike: " + stats[1] + "\n";
									}
									if(stats[0] == "19")  // Attack Magic
									{
										itemStats += "Attack Magic: " + stats[1] + "\n";
									}
									if(stats[0] == "20")  // Blocking
									{
										itemStats += "Blocking: " + stats[1] + "\n";
									}
                                    // Ids 21 to 28 show fixed health or mana amounts and ignore
                                    // the stored number. The shop grid's ids 6 and 7 are not
                                    // listed in this set.
                                    if (stats[0] == "21")  // Health Small
                                    {
                                        itemStats += "Health: 250\n";
                                    }
                                    if (stats[0] == "22")  // Health Med
                                    {
                                        itemStats += "Health: 500\n";
                                    }
                                    if (stats[0] == "23")  // Health Large
                                    {
                                        itemStats += "Health: 1000\n";
                                    }
                                    if (stats[0] == "24")  // Health Massive
                                    {
                                        itemStats += "Health: 2500\n";
                                    }
                                    if (stats[0] == "25")  // Mana Small
                                    {
                                        itemStats += "Mana: 250\n";
                                    }
                                    if (stats[0] == "26")  // Mana Med
                                    {
                                        itemStats += "Mana: 500\n";
                                    }
                                    if (stats[0] == "27")  // Mana Large
                                    {
                                        itemStats += "Mana: 1000\n";
                                    }
                                    if (stats[0] == "28")  // Mana Massive
                                    {
                                        itemStats += "Mana: 2500\n";
                                    }
								}
							}
							
							// This marks stackable player items with their quantity, the same way
							// the shop grid does.
							if (playerItem[4] == "1")
							{
								itemQuan = System.Convert.ToInt32(playerItem[5]);
								GUI.Label(new Rect(50 + x * ButtonWidth, 100 + y * ButtonHeight, ButtonWidth, ButtonHeight), playerItem[5], QuanLabel);
							} 
						} else {
							GUI.Label(new Rect(50 + x * ButtonWidth, 100 + y * ButtonHeight, ButtonWidth, ButtonHeight), string.Empty, InvButton);
						}
						slot++;
					}
				}
			}
		}
	}

	void DungeonDoorWin(int winID)
	{
		// This is the same close sequence as the store, including clearing backPressed.
		if (hud.backPressed || GUI.Button(new Rect(770, 27, 32, 32), exitButton, "PlainText"))
		{
			hud.Menus = 0;
			UnPauseGame();
			DungeonDoorActive = false;
			AudioSource.PlayClipAtPoint(storeSfx[2], GameObject.Find("Camera").transform.position);
			inter.canInteract = true;
			hud.backPressed = false;
		}

		// At level 1 the gate simply enters. At any other level the player is warned that entering
		// resets the saved dungeon progress.
		if(player.CurrentDungeonLevel == 1)
		{
			GUI.Label(new Rect(70, 100, 660, 280), "You approach the dungeon gate, from within you can hear the shouts of the beasts that lie within, you check your bag one last time to make sure you're prepared\n\nAre you sure you want to enter?", "PlainText"); 
			if(GUI.Button(new Rect(70, 410, 350, 64), "Enter the Dungeon"))
			{
				// The game is saved before the scene at build index 7 is loaded, so the current
				// state is stored before the scene changes.
				destiny.SaveGame();
				Application.LoadLevel(7);
			}
			if(GUI.Button(new Rect(540, 410, 200, 64), "No"))
			{
				DungeonDoorActive = false;
				AudioSource.PlayClipAtPoint(storeSfx[2], GameObject.Find("Camera").transform.position);
				UnPauseGame();
				inter.canInteract = true;
				hud.Menus = 0;
			}
		} else {
			// The message points to a portal as the way to resume. This window itself offers only
			// a restart or a cancel.
			GUI.Label(new Rect(70, 100, 660, 280), "Entering the dungeon gate will take you to level 1 of the dungeon, thus clearing your currently saved location in the dungeon\n\nAre you sure you want to do this?\n\nInfo: If you want to continue where you left off, use the portal to the right of the dungeon gate!", "PlainText"); 
			if(GUI.Button(new Rect(70, 410, 350, 64), "Yes, Start over"))
			{
				// The level is set to 1 before SaveGame, so the saved data records the reset
				// rather than the old level.
				player.CurrentDungeonLevel = 1;
				destiny.SaveGame();
				Application.LoadLevel(7);
			}
			// Declining leaves CurrentDungeonLevel untouched and closes the window the same way as
			// the exit button.
			if(GUI.Button(new Rect(540, 410, 200, 64), "No thanks."))
			{
				DungeonDoorActive = false;
				AudioSource.PlayClipAtPoint(storeSfx[2], GameObject.Find("Camera").transform.position);
				UnPauseGame();
				inter.canInteract = true;
				hud.Menus = 0;
			}
		}
	}

	/// <summary>
	/// This window has no exit button and no back-press check, so only its two buttons close it.
	/// </summary>
	void SecretWin(int winID)
	{
		GUI.Label(new Rect(70, 100, 660, 280), "Ah great! I see you have the Ring of Secrets! Splendid! I am... well, to be frank - I am a talking door! I guard the Chamber of Heroes where only the greatest of warriors can go! Would you like to go there?", "PlainText"); 
		if(GUI.Button(new Rect(70, 410, 350, 64), "Of course I do!"))
		{
			// Accepting asks for the scene at build index 7's neighbour, build index 13, and
			// toggles achievement 37 in the same click. It does not save first or clear
			// SecretActive.
			Application.LoadLevel(13);
			player.ToggleAchievement(37);
		}
		if(GUI.Button(new Rect(540, 410, 200, 64), "Doors don't talk"))
		{
			// Declining closes the window with the same reset steps used by the other windows.
			SecretActive = false;
			AudioSource.PlayClipAtPoint(storeSfx[2], GameObject.Find("Camera").transform.position);
			inter.canInteract = true;
			UnPauseGame();
			hud.Menus = 0;
		}
	}
}

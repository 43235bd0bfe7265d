/*
 * Runs a trinket shop dialog inside an immediate-mode GUI window, which is redrawn and
 * re-evaluated on every GUI pass. The handler's own Menus field moves from a greeting (0) to the
 * shop (1). In the shop, the InvPage toolbar picks either a buy grid built from the pipe-separated
 * chaseItems string or a sell grid built from the player's item string. Clicking a cell parses
 * that item's comma-separated record into selection fields (name, price, stat text, slotID), and
 * the Buy or Sell button on a later pass acts on that stored selection. Closing gives control back
 * by resetting hud.Menus, unpausing and re-enabling inter.canInteract.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class NPCHandler : MonoBehaviour
{
	/// <summary>
	/// Window callback, redrawn every GUI pass; winID is not read. Item records are comma-separated
	/// fields: 0 name, 1 icon index, 2 type code (also used as the equipped-slot index), 3 base
	/// value, 4 stackable flag "1", 5 quantity, 6 stat list, 7 button style index.
	/// </summary>
	private void ChaseWin(int winID)
	{
		GUI.DrawTexture(new Rect(300f, 40f, 200f, 30f), goldBg);
		GUI.DrawTexture(new Rect(305f, 40f, 30f, 30f), goldIcon);
		// "n0" prints the gold total with group separators and no decimals, so 12345 shows as
		// 12,345 under an English culture.
		GUI.Label(new Rect(360f, 40f, 250f, 30f), player.totalGold.ToString("n0"), goldFont);
		// The HUD back flag closes the shop the same way as the exit button and is cleared so it
		// acts only once; the rest of this pass still draws.
		if (hud.backPressed || GUI.Button(new Rect(770f, 27f, 32f, 32f), exitButton, "PlainText"))
		{
			hud.Menus = 0;
			UnPauseGame();
			ChaseActive = false;
			AudioSource.PlayClipAtPoint(storeSfx[2], GameObject.Find("Camera").transform.position);
			inter.canInteract = true;
			hud.backPressed = false;
		}
		// This Menus belongs to this handler and is separate from hud.Menus, which holds the HUD's
		// menu state.
		if (Menus == 0)
		{
			GUI.Label(new Rect(70f, 100f, 660f, 280f), "Welcome to my shop traveller, my name is Ean, I am the towns mage and priest. I offer some of the finest trinkets in all of Oakvale, some with holy and magical blessing!\n\nWould you like to see what I have to offer?", "PlainText");
			if (GUI.Button(new Rect(70f, 410f, 200f, 64f), "Yes Please!"))
			{
				Menus = 1;
				AudioSource.PlayClipAtPoint(storeSfx[2], GameObject.Find("Camera").transform.position);
			}
			// Leaves the same way as the exit button, except hud.backPressed is not touched here.
			if (GUI.Button(new Rect(540f, 410f, 200f, 64f), "No thanks."))
			{
				hud.Menus = 0;
				UnPauseGame();
				ChaseActive = false;
				AudioSource.PlayClipAtPoint(storeSfx[2], GameObject.Find("Camera").transform.position);
				inter.canInteract = true;
			}
		}
		// Any state other than the shop (1) stops here, after the greeting has been drawn.
		if (Menus != 1)
		{
			return;
		}
		// index walks the grid cells in row-major order and doubles as the item's position in the
		// list being shown. InvPage is fixed once the toolbar below has run, so only one page
		// block uses this counter in a pass.
		int index = 0;
		// Split once per pass. An empty playerItems gives one empty element, which is why the sell
		// grid also checks the raw string.
		string[] inventoryItems = player.playerItems.Split('|');
		string[] equippedItems = player.playerEquipped.Split('|');
		// The right-hand panel starts 10 px past the grid's right edge (grid x 50 plus its width)
		// and stops 40 px short of an 800 px width.
		InvPage = GUI.Toolbar(new Rect(ButtonWidth * InvCols + 60, 100f, 800 - ButtonWidth * InvCols - 100, 50f), InvPage, InvOps);
		GUI.Box(new Rect(ButtonWidth * InvCols + 60, 150f, 800 - ButtonWidth * InvCols - 100, 305f), string.Empty);
		if (InvPage == 0)
		{
			int equipSlot = 0;
			for (int i = 0; i < InvRows; i++)
			{
				for (int j = 0; j < InvCols; j++)
				{
					// Splitting an empty string gives a single empty element that would fail to
					// parse, so the chaseItems emptiness check below is needed as well as the
					// length check.
					string[] shopItems = chaseItems.Split('|');
					if (index < shopItems.Length && chaseItems != string.Empty)
					{
						string[] shopItem = shopItems[index].Split(',');
						// Fields 1 and 7 pick the icon and the button style, so they must be valid
						// indices into itemIcons and InvButtonz.
						if (GUI.Button(new Rect(50 + j * ButtonWidth, 100 + i * ButtonHeight, ButtonWidth, ButtonHeight), itemIcons[Convert.ToInt32(shopItem[1])], InvButtonz[Convert.ToInt32(shopItem[7])]))
						{
							AudioSource.PlayClipAtPoint(storeSfx[3], GameObject.Find("Camera").transform.position);
							BuyitemStats = string.Empty;
							playerItemStats = string.Empty;
							playerItemName = string.Empty;
							// slotID is shared with the sell grid, so its selection is dropped.
							itemName = string.Empty;
							// Row-major position, equal to index here, so it is the item's
							// position in chaseItems and is used later by the Buy button to remove
							// it.
							slotID = j + i * InvCols;
							BuyitemName = shopItem[0];
							BuyitemType = player.GetType(Convert.ToInt32(shopItem[2]));
							// The type code also indexes the player's equipped list, so the
							// equipped item of the same kind can be shown for comparison.
							equipSlot = Convert.ToInt32(shopItem[2]);
							// Discount by barter skill: for a base value of 100 and skill 10, 100
							// / 1.5 = 66.67, which rounds to 67. A negative skill would raise the
							// price, and the cap below holds it at the base value.
							BuyitemValue = Convert.ToInt32(Convert.ToSingle(shopItem[3]) / (player.barterSkill * 0.05f + 1f));
							if (BuyitemValue > Convert.ToInt32(shopItem[3]))
							{
								BuyitemValue = Convert.ToInt32(shopItem[3]);
							}
							Debug.Log("Orginal Value: " + Convert.ToInt32(shopItem[3]) + " Barter Stat: " + player.barterSkill + " Discount/Markup: " + (player.barterSkill * 0f + 1f) + " Price after Discount/Markup: " + Convert.ToInt32(shopItem[3]) * (player.barterSkill * 0f + 1f));
							// The full record is kept so that AddItem receives the item unchanged,
							// including its original value; itemCost keeps the undiscounted price.
							itemData = shopItems[slotID];
							itemCost = Convert.ToInt32(shopItem[3]);
							// Stats are "code:value" pairs separated by ';'. For example,
							// "0:10;2:5;3:4" becomes "Damage: 10\nStrength: 5 - Magic: 4".
							string[] buyStats = shopItem[6].Split(';');
							int statIndex = 0;
							foreach (string stat in buyStats)
							{
								string[] statParts = stat.Split(':');
								if (statParts[0] == "0")
								{
									BuyitemStats = BuyitemStats + "Damage: " + statParts[1] + "\n";
								}
								if (statParts[0] == "1")
								{
									BuyitemStats = BuyitemStats + "Defence: " + statParts[1] + "\n";
								}
								if (statParts[0] == "2")
								{
									BuyitemStats = BuyitemStats + "Strength: " + statParts[1];
								}
								if (statParts[0] == "3")
								{
									BuyitemStats = BuyitemStats + "Magic: " + statParts[1];
								}
								if (statParts[0] == "4")
								{
									BuyitemStats = BuyitemStats + "Dexterity: " + statParts[1];
								}
								if (statParts[0] == "5")
								{
									BuyitemStats = BuyitemStats + "Vitality: " + statParts[1];
								}
								if (statParts[0] == "10")
								{
									BuyitemStats = BuyitemStats + "Fire Dmg/Def: " + statParts[1];
								}
								if (statParts[0] == "11")
								{
									BuyitemStats = BuyitemStats + "Shock Dmg/Def: " + statParts[1];
								}
								if (statParts[0] == "12")
								{
									BuyitemStats = BuyitemStats + "Earth Dmg/Def: " + statParts[1];
								}
								if (statParts[0] == "13")
								{
									BuyitemStats = BuyitemStats + "Water Dmg/Def: " + statParts[1];
								}
								if (statParts[0] == "14")
								{
									BuyitemStats = BuyitemStats + "Barter: " + statParts[1];
								}
								if (statParts[0] == "15")
								{
									BuyitemStats = BuyitemStats + "Learning: " + statParts[1];
								}
								if (statParts[0] == "16")
								{
									BuyitemStats = BuyitemStats + "Bow: " + statParts[1];
								}
								if (statParts[0] == "17")
								{
									BuyitemStats = BuyitemStats + "Luck: " + statParts[1];
								}
								if (statParts[0] == "18")
								{
									BuyitemStats = BuyitemStats + "Crit. Strike: " + statParts[1];
								}
								if (statParts[0] == "19")
								{
									BuyitemStats = BuyitemStats + "Attack Magic: " + statParts[1];
								}
								if (statParts[0] == "20")
								{
									BuyitemStats = BuyitemStats + "Blocking: " + statParts[1];
								}
								// Damage and Defence already end their own line, so they get no
								// separator, and the last stat gets none either. Codes not listed
								// still add a separator but no text.
								if (statIndex != buyStats.Length - 1 && statParts[0] != "0" && statParts[0] != "1")
								{
									BuyitemStats += " - ";
								}
								statIndex++;
							}
							// An empty equipped entry splits to one empty field, so the check that
							// follows keeps field 3 and field 6 from being read.
							string[] equippedItem = equippedItems[equipSlot].Split(',');
							if (equippedItems[equipSlot] != string.Empty)
							{
								playerItemName = equippedItem[0];
								playerItemValue = Convert.ToInt32(equippedItem[3]);
								string[] equippedStats = equippedItem[6].Split(';');
								int equippedStatIndex = 0;
								foreach (string equippedStat in equippedStats)
								{
									string[] equippedStatParts = equippedStat.Split(':');
									if (equippedStatParts[0] == "0")
									{
										playerItemStats = playerItemStats + "Damage: " + equippedStatParts[1] + "\n";
									}
									if (equippedStatParts[0] == "1")
									{
										playerItemStats = playerItemStats + "Defence: " + equippedStatParts[1] + "\n";
									}
									if (equippedStatParts[0] == "2")
									{
										playerItemStats = playerItemStats + "Strength: " + equippedStatParts[1];
									}
									if (equippedStatParts[0] == "3")
									{
										playerItemStats = playerItemStats + "Magic: " + equippedStatParts[1];
									}
									if (equippedStatParts[0] == "4")
									{
										playerItemStats = playerItemStats + "Dexterity: " + equippedStatParts[1];
									}
									if (equippedStatParts[0] == "5")
									{
										playerItemStats = playerItemStats + "Vitality: " + equippedStatParts[1];
									}
									if (equippedStatParts[0] == "10")
									{
										playerItemStats = playerItemStats + "Fire Dmg/Def: " + equippedStatParts[1];
									}
									if (equippedStatParts[0] == "11")
									{
										playerItemStats = playerItemStats + "Shock Dmg/Def: " + equippedStatParts[1];
									}
									if (equippedStatParts[0] == "12")
									{
										playerItemStats = playerItemStats + "Earth Dmg/Def: " + equippedStatParts[1];
									}
									if (equippedStatParts[0] == "13")
									{
										playerItemStats = playerItemStats + "Water Dmg/Def: " + equippedStatParts[1];
									}
									if (equippedStatParts[0] == "14")
									{
										playerItemStats = playerItemStats + "Barter: " + equippedStatParts[1];
									}
									if (equippedStatParts[0] == "15")
									{
										playerItemStats = playerItemStats + "Learning: " + equippedStatParts[1];
									}
									if (equippedStatParts[0] == "16")
									{
										playerItemStats = playerItemStats + "Bow: " + equippedStatParts[1];
									}
									if (equippedStatParts[0] == "17")
									{
										playerItemStats = playerItemStats + "Luck: " + equippedStatParts[1];
									}
									if (equippedStatParts[0] == "18")
									{
										playerItemStats = playerItemStats + "Crit. Strike: " + equippedStatParts[1];
									}
									if (equippedStatParts[0] == "19")
									{
										playerItemStats = playerItemStats + "Attack Magic: " + equippedStatParts[1];
									}
									if (equippedStatParts[0] == "20")
									{
										playerItemStats = playerItemStats + "Blocking: " + equippedStatParts[1];
									}
									if (equippedStatIndex != equippedStats.Length - 1 && equippedStatParts[0] != "0" && equippedStatParts[0] != "1")
									{
										playerItemStats += " - ";
									}
									equippedStatIndex++;
								}
							}
						}
						// Stackable items get their count drawn over the button. itemQuan ends up
						// holding the count of the last stackable cell drawn in this pass.
						if (shopItem[4] == "1")
						{
							itemQuan = Convert.ToInt32(shopItem[5]);
							GUI.Label(new Rect(50 + j * ButtonWidth, 100 + i * ButtonHeight, ButtonWidth, ButtonHeight), shopItem[5], QuanLabel);
						}
					}
					else
					{
						// Cells past the end of the list are drawn as blank slots so the grid
						// keeps its full size.
						GUI.Label(new Rect(50 + j * ButtonWidth, 100 + i * ButtonHeight, ButtonWidth, ButtonHeight), string.Empty, InvButton);
					}
					index++;
				}
			}
			// Drawn after the grid, so a cell clicked in this pass shows its details at once.
			if (BuyitemName != string.Empty)
			{
				GUI.Label(new Rect(ButtonWidth * InvCols + 75, 160f, 800f, 20f), BuyitemName, "PlainText");
				GUI.Label(new Rect(ButtonWidth * InvCols + 75, 190f, 800f, 20f), BuyitemType, "LightText");
				GUI.Label(new Rect(ButtonWidth * InvCols + 75, 220f, 800f, 20f), "Value: " + BuyitemValue, "LightText");
				GUI.Label(new Rect(ButtonWidth * InvCols + 75, 240f, 800f, 50f), BuyitemStats, "LightText");
				if (playerItemName != string.Empty)
				{
					GUI.Label(new Rect(ButtonWidth * InvCols + 75, 285f, 800f, 20f), playerItemName, "InvItemLabel");
					GUI.Label(new Rect(ButtonWidth * InvCols + 75, 315f, 800f, 20f), BuyitemType + " (Currently Equipped)", "LightText");
					GUI.Label(new Rect(ButtonWidth * InvCols + 75, 345f, 800f, 20f), "Value: " + playerItemValue.ToString("n0"), "LightText");
					GUI.Label(new Rect(ButtonWidth * InvCols + 75, 365f, 800f, 50f), playerItemStats, "LightText");
				}
				if (GUI.Button(new Rect(ButtonWidth * InvCols + 60, 400f, (800 - ButtonWidth * InvCols - 100) / 2, 64f), "Buy"))
				{
					// Checks the discounted price stored when the item was selected, not a fresh
					// calculation.
					if (player.totalGold >= BuyitemValue)
					{
						// A full inventory of 16 entries rejects the purchase with a sound and
						// ends this pass before any gold changes.
						if (inventoryItems.Length == 16)
						{
							AudioSource.PlayClipAtPoint(storeSfx[10], GameObject.Find("Camera").transform.position);
							return;
						}
						// Gold is taken before the item is added. The shop entry is then removed
						// by slotID, which still matches because chaseItems only changes here and
						// a purchase clears the selection.
						player.DeductGold(BuyitemValue);
						player.AddItem(itemData);
						string[] remainingItems = chaseItems.Split('|');
						List<string> itemList = new List<string>(remainingItems);
						itemList.RemoveAt(slotID);
						chaseItems = string.Join("|", itemList.ToArray());
						// Clearing the name hides the detail panel and Buy button until another
						// item is picked.
						BuyitemName = string.Empty;
						AudioSource.PlayClipAtPoint(storeSfx[1], GameObject.Find("Camera").transform.position);
					}
					else
					{
						AudioSource.PlayClipAtPoint(storeSfx[11], GameObject.Find("Camera").transform.position);
						moneyActive = true;
					}
				}
			}
		}
		if (InvPage == 1)
		{
			// Drawn before the grid, so a cell clicked in the grid below shows its details from
			// the next pass on.
			if (itemName != string.Empty)
			{
				GUI.Label(new Rect(ButtonWidth * InvCols + 75, 160f, 800f, 20f), itemName, "PlainText");
				GUI.Label(new Rect(ButtonWidth * InvCols + 75, 200f, 800f, 20f), itemType, "LightText");
				GUI.Label(new Rect(ButtonWidth * InvCols + 75, 240f, 800f, 20f), "Value: " + itemValue, "LightText");
				GUI.Label(new Rect(ButtonWidth * InvCols + 75, 260f, 800f, 20f), itemStats, "LightText");
				if (GUI.Button(new Rect(ButtonWidth * InvCols + 60, 400f, (800 - ButtonWidth * InvCols - 100) / 2, 64f), "Sell"))
				{
					// Reads the record from the split made at the start of this pass, at the
					// slotID stored when the item was selected.
					string[] soldItem = inventoryItems[slotID].Split(',');
					// Stackable items sell one unit at a time; the entry is removed only when its
					// last unit goes.
					if (soldItem[4] == "1")
					{
						if (Convert.ToInt32(soldItem[5]) == 1)
						{
							player.RemoveItem(slotID);
							player.AddGold(itemValue);
						}
						else
						{
							// For example, a quantity of 3 becomes 2. The record is rebuilt and
							// written straight back to player.playerItems instead of going through
							// RemoveItem.
							int quantity = Convert.ToInt32(soldItem[5]);
							quantity--;
							soldItem[5] = quantity.ToString();
							player.AddGold(itemValue);
							inventoryItems[slotID] = string.Join(",", soldItem);
							player.playerItems = string.Join("|", inventoryItems);
						}
					}
					else
					{
						player.AddGold(itemValue);
						player.RemoveItem(slotID);
						// Only sales of items that are not stackable are counted in itemsSold.
						player.itemsSold++;
					}
					// Clearing the name hides the panel and Sell button, so a removed slot cannot
					// be sold twice.
					itemName = string.Empty;
					AudioSource.PlayClipAtPoint(storeSfx[1], GameObject.Find("Camera").transform.position);
				}
			}
			for (int k = 0; k < InvRows; k++)
			{
				for (int l = 0; l < InvCols; l++)
				{
					// Same emptiness rule as the shop grid: an empty item string would otherwise
					// yield one unparseable cell.
					if (index < inventoryItems.Length && player.playerItems != string.Empty)
					{
						string[] playerItem = inventoryItems[index].Split(',');
						if (GUI.Button(new Rect(50 + l * ButtonWidth, 100 + k * ButtonHeight, ButtonWidth, ButtonHeight), itemIcons[Convert.ToInt32(playerItem[1])], InvButtonz[Convert.ToInt32(playerItem[7])]))
						{
							AudioSource.PlayClipAtPoint(storeSfx[3], GameObject.Find("Camera").transform.position);
							itemStats = string.Empty;
							// slotID is shared with the buy grid, so its selection is dropped.
							BuyitemName = string.Empty;
							slotID = l + k * InvCols;
							itemName = playerItem[0];
							itemType = player.GetType(Convert.ToInt32(playerItem[2]));
							// Half the base value raised by barter skill: for a base of 100 and
							// skill 10, 50 × 1.5 = 75. Above skill 20 the result would pass the
							// base value, so the cap holds it at 100.
							itemValue = Convert.ToInt32(Convert.ToSingle(playerItem[3]) / 2f * (player.barterSkill * 0.05f + 1f));
							if (itemValue > Convert.ToInt32(playerItem[3]))
							{
								itemValue = Convert.ToInt32(playerItem[3]);
							}
							Debug.Log("Orginal Value: " + Convert.ToInt32(playerItem[3]) + " Barter Stat: " + player.barterSkill + " Discount/Markup: " + (player.barterSkill * 0.05f + 1f) + " Price after Discount/Markup: " + Convert.ToInt32(Convert.ToSingle(playerItem[3]) / 2f * (player.barterSkill * 0.05f + 1f)));
							string[] itemStatList = playerItem[6].Split(';');
							// Unlike the buy panel, every stat here ends its own line with no " -
							// " separators.
							foreach (string stat in itemStatList)
							{
								string[] statParts = stat.Split(':');
								if (statParts[0] == "0")
								{
									itemStats = itemStats + "Damage: " + statParts[1] + "\n";
								}
								if (statParts[0] == "1")
								{
									itemStats = itemStats + "Defence: " + statParts[1] + "\n";
								}
								if (statParts[0] == "2")
								{
									itemStats = itemStats + "Strength: " + statParts[1] + "\n";
								}
								if (statParts[0] == "3")
								{
									itemStats = itemStats + "Magic: " + statParts[1] + "\n";
								}
								if (statParts[0] == "4")
								{
									itemStats = itemStats + "Dexterity: " + statParts[1] + "\n";
								}
								if (statParts[0] == "5")
								{
									itemStats = itemStats + "Vitality: " + statParts[1] + "\n";
								}
								if (statParts[0] == "10")
								{
									itemStats = itemStats + "Fire Dmg/Def: " + statParts[1] + "\n";
								}
								if (statParts[0] == "11")
								{
									itemStats = itemStats + "Shock Dmg/Def: " + statParts[1] + "\n";
								}
								if (statParts[0] == "12")
								{
									itemStats = itemStats + "Earth Dmg/Def: " + statParts[1] + "\n";
								}
								if (statParts[0] == "13")
								{
									itemStats = itemStats + "Water Dmg/Def: " + statParts[1] + "\n";
								}
								if (statParts[0] == "14")
								{
									itemStats = itemStats + "Barter: " + statParts[1] + "\n";
								}
								if (statParts[0] == "15")
								{
									itemStats = itemStats + "Learning: " + statParts[1] + "\n";
								}
								if (statParts[0] == "16")
								{
									itemStats = itemStats + "Bow: " + statParts[1] + "\n";
								}
								if (statParts[0] == "17")
								{
									itemStats = itemStats + "Luck: " + statParts[1] + "\n";
								}
								if (statParts[0] == "18")
								{
									itemStats = itemStats + "Crit. Strike: " + statParts[1] + "\n";
								}
								if (statParts[0] == "19")
								{
									itemStats = itemStats + "Attack Magic: " + statParts[1] + "\n";
								}
								if (statParts[0] == "20")
								{
									itemStats = itemStats + "Blocking: " + statParts[1] + "\n";
								}
								// Codes 21 to 28 print a fixed Health or Mana amount set by the
								// code itself; the stat's value part is not read.
								if (statParts[0] == "21")
								{
									itemStats += "Health: 250\n";
								}
								if (statParts[0] == "22")
								{
									itemStats += "Health: 500\n";
								}
								if (statParts[0] == "23")
								{
									itemStats += "Health: 1000\n";
								}
								if (statParts[0] == "24")
								{
									itemStats += "Health: 2500\n";
								}
								if (statParts[0] == "25")
								{
									itemStats += "Mana: 250\n";
								}
								if (statParts[0] == "26")
								{
									itemStats += "Mana: 500\n";
								}
								if (statParts[0] == "27")
								{
									itemStats += "Mana: 1000\n";
								}
								if (statParts[0] == "28")
								{
									itemStats += "Mana: 2500\n";
								}
							}
						}
						// The quantity label and itemQuan work the same way as in the shop grid.
						if (playerItem[4] == "1")
						{
							itemQuan = Convert.ToInt32(playerItem[5]);
							GUI.Label(new Rect(50 + l * ButtonWidth, 100 + k * ButtonHeight, ButtonWidth, ButtonHeight), playerItem[5], QuanLabel);
						}
					}
					else
					{
						GUI.Label(new Rect(50 + l * ButtonWidth, 100 + k * ButtonHeight, ButtonWidth, ButtonHeight), string.Empty, InvButton);
					}
					index++;
				}
			}
		}
	}
}

/*
 * Draws the storage-chest window as an IMGUI callback with two pages: one lists a chest's stored
 * items so they can be retrieved, the other lists the player's inventory so items can be stored.
 * On every pass it splits the player's serialized strings (storage1 to storage3, playerItems,
 * playerEquipped) into records and draws them as a grid. A click parses the chosen record into
 * shared fields that the details panel reads on later passes. The Retrieve and Store buttons pass
 * slotID and StorageSelected to the player object, which moves the item. A locked chest offers a
 * gold purchase that updates storageStatus and PlayerPrefs, or a store link in demo builds.
 */
using System;
using UnityEngine;

using Random = System.Random;

public partial class NPCHandler : MonoBehaviour {

    /// <summary>
    /// IMGUI window callback, run several times per frame (layout and repaint passes). Every value
    /// built here is rebuilt on each pass, so selection state such as itemName, slotID and the stat
    /// strings must live in fields to survive between passes.
    /// </summary>
    void TrunkWin(int winID)
    {
        // The hardware back flag and the close button share one exit path. The flag is reset at
        // the end so the next window does not see the same press.
        if (hud.backPressed || GUI.Button(new Rect(770, 27, 32, 32), exitButton, "PlainText"))
        {
            // The order matters. Menus and pause are released before interaction is re-enabled, so
            // the world cannot be interacted with while the window still counts as open.
            hud.Menus = 0;
            // Closing does not return early, so the page toolbar, the grid and the buttons below
            // are still drawn once more on this pass. Only trunkActive being false marks the
            // window as closed from here on.
            UnPauseGame();
            trunkActive = false;
            // GameObject.Find searches the scene by name on every call, so an object named
            // "Camera" must exist, or the transform access throws a NullReferenceException. Every
            // sound in this method is played at that position. The highest clip index used is 11,
            // so storeSfx must hold at least 12 clips.
            AudioSource.PlayClipAtPoint(storeSfx[2], GameObject.Find("Camera").transform.position);
            // canInteract is set back to true only on this exit path. Nothing else in this method
            // touches it, so interaction stays off for as long as the window remains open.
            inter.canInteract = true;
            hud.backPressed = false;
        }

        // Page 0 shows the chest contents and retrieves items. Page 1 shows the player's inventory
        // and stores items into the chest picked by StorageSelected. Switching pages keeps
        // itemName and slotID, so a selection made on one page stays visible on the other.
        StoragePage = GUI.Toolbar(new Rect(455, 95, 310, 50), StoragePage, storagePageOps);

        // Any StoragePage value other than 0 or 1 draws neither page. In that case only the close
        // button and the page toolbar appear.
        if (StoragePage == 0)
        {
            // Chest tabs 0 to 2 map to storage1 to storage3 and storageStatus[0..2]. A chest is
            // unlocked only when its status equals 1.
            StorageSelected = GUI.Toolbar(new Rect(50, 95, 400, 50), StorageSelected, storageBags);

            // The three chest branches below repeat the same drawing and parsing code, each with a
            // different storage string and index. A change to the layout, the record format or the
            // mod codes must be made in all three, and also on the inventory page where it
            // applies.
            if (StorageSelected == 0)
            {
                // Any status other than 1, including 0, counts as locked. Unlike chests 2 and 3,
                // chest 1 has no demo check, so it can be bought with gold in every build.
                if (storageStatus[0] == 1)
                {
                    // A chest is serialized as records joined by '|'. Each record is split on ','
                    // into fields: 0 name, 1 icon index, 2 type index, 3 value, 4 stackable flag,
                    // 5 quantity, 6 mod list, 7 button style index.
                    string[] chestItems = player.storage1.Split('|');
                    // slot walks the split records in the same row-major order as the grid loops.
                    // It starts at 0 on every pass, because the whole grid is rebuilt each time
                    // the callback runs.
                    int slot = 0;
                    // Chest cells use these fixed local sizes of 100 by 80, not ButtonWidth and
                    // ButtonHeight. The Retrieve button width below still depends on ButtonWidth,
                    // so changing ButtonWidth moves and resizes that button but leaves the chest
                    // grid unchanged.
                    int Width = 100;
                    int Height = 80;

                    // The box is drawn before the labels because IMGUI paints controls in call
                    // order, so the details text lands on top of it. With InvCols 4 the grid spans
                    // x=50 to 450, which leaves the box at 460 clear of the cells.
                    GUI.Box(new Rect(460, 145, 300, 315), string.Empty);

                    // An empty itemName means nothing is selected. Retrieving and storing both
                    // clear it, which hides the details panel.
                    if (itemName != string.Empty)
                    {
                        // With Width 100 this puts the details column at x=475, inside the box
                        // drawn at x=460.
                        GUI.Label(new Rect((Width * InvCols) + 75, 160, 800, 20), itemName, "InvItemLabel");
                        // The detail rows step down from y=160 by 30, 30 and 20 pixels, which
                        // places the name, the type, the value and the stats at 160, 190, 220 and
                        // 240.
                        GUI.Label(new Rect((Width * InvCols) + 75, 190, 250, 20), itemType, "LightText");
                        // The selected value uses plain ToString, while the equipped value below
                        // uses "n0". For example, 12500 appears here as 12500 but in the equipped
                        // block with a group separator, such as 12,500 under an English culture.
                        GUI.Label(new Rect((Width * InvCols) + 75, 220, 250, 20), "Value: " + itemValue.ToString(), "LightText");
                        GUI.Label(new Rect((Width * InvCols) + 75, 240, 250, 50), itemStats, "LightText");

                        // The equipped item is shown only when its slot for this item type is not
                        // empty. The click handler resets playerItemName before each selection.
                        if (playerItemName != string.Empty)
                        {
                            // The equipped block repeats the same four rows 125 pixels lower, at
                            // 285, 315, 345 and 365, so both items can be compared line by line.
                            GUI.Label(new Rect((Width * InvCols) + 75, 285, 250, 20), playerItemName, "InvItemLabel");
                            // itemType is reused here because the equipped record was looked up
                            // with the same type index as the selected item, so both items share
                            // one type name.
                            GUI.Label(new Rect((Width * InvCols) + 75, 315, 250, 20), itemType + " (Currently Equipped)", "LightText");
                            GUI.Label(new Rect((Width * InvCols) + 75, 345, 250, 20), "Value: " + playerItemValue.ToString("n0"), "LightText");
                            GUI.Label(new Rect((Width * InvCols) + 75, 365, 250, 50), playerItemStats, "LightText");
                        }
                        
                        // Width is (800 - ButtonWidth*InvCols - 100) / 2 in integer math. For example,
                        // ButtonWidth 100 gives (800 - 400 - 100) / 2 = 150.
                        if (GUI.Button(new Rect((Width * InvCols) + 60, 410, (800 - (ButtonWidth * InvCols) - 100) / 2, 50), "Retrieve"))
                        {
                            // slotID is a grid index. It equals the index into the split storage
                            // string because slots are filled in row-major order starting at 0.
                            player.Retrieve(slotID, StorageSelected);
                            // The result of Retrieve is not checked. The confirm sound and the
                            // clearing of the selection below happen whether or not anything
                            // moved.
                            AudioSource.PlayClipAtPoint(storeSfx[0], GameObject.Find("Camera").transform.position);
                            // The selection is cleared after the call, so the next pass does not
                            // show the details of an item that has already moved.
                            itemName = string.Empty;
                        }
                    }

                    // The grid has InvRows*InvCols cells. Records beyond that count are not drawn,
                    // and cells without a record are drawn as empty labels.
                    for (int r = 0; r < InvRows; r++)
                    {
                        // InvRows and InvCols bound both the chest grids and the inventory grid,
                        // so a chest and the inventory always show the same number of cells.
                        for (int c = 0; c < InvCols; c++)
                        {					
                            // This runs once per cell, but it is only read when a cell is clicked.
                            string[] playerEq = player.playerEquipped.Split('|');

                            // The empty check is needed because splitting an empty string gives
                            // one empty element. Without it, an empty chest would try to parse a
                            // blank record.
                            if (slot < chestItems.Length && player.storage1 != string.Empty)
                            {
                                // itemTyp is assigned only inside the click branch below and read
                                // only there, so it needs no value outside that branch.
                                int itemTyp;
                                // Every record must have at least 8 fields. Convert.ToInt32 on
                                // fields 1, 2, 3 and 7 throws if a field is missing or not a
                                // number.
                                string[] storeItem = chestItems[slot].Split(',');

                                // The icon and button style are looked up by index, so fields 1
                                // and 7 must be within range of itemIcons and InvButtonz.
                                if (GUI.Button(new Rect(50 + c * Width, 145 + r * Height, Width, Height),
                                    itemIcons[Convert.ToInt32(storeItem[1])],
                                    InvButtonz[Convert.ToInt32(storeItem[7])]))
                                {
                                    // Clip 3 is played on every cell click on all four grids. Clip
                                    // 0 is played by both Retrieve and Store.
                                    AudioSource.PlayClipAtPoint(storeSfx[3], GameObject.Find("Camera").transform.position);
                                    
                                    // Both stat strings and the equipped name are reset before
                                    // appending. Otherwise the text from earlier clicks would pile
                                    // up.
                                    itemStats = string.Empty;
                                    playerItemStats = string.Empty;
                                    // Clearing playerItemName is what hides the equipped block
                                    // when the new item's type has an empty equipped slot. The
                                    // branch that would set the name is then skipped, and the
                                    // field stays empty.
                                    playerItemName = string.Empty;

                                    // For example, with InvCols 4, row 1 column 2 gives slotID 6,
                                    // which is the same as the running slot counter at this cell.
                                    slotID = c + r * InvCols;
                                    // Field 0 is shown exactly as stored. A name containing ',' or
                                    // '|' would already have shifted every later field during the
                                    // splits above.
                                    itemName = storeItem[0];
                                    // The type index is passed to player.GetType to get the text
                                    // shown as the type. The same index is kept as a number in
                                    // itemTyp for the equipped lookup below.
                                    itemType = player.GetType(Convert.ToInt32(storeItem[2]));
                                    itemTyp = Convert.ToInt32(storeItem[2]);
                                    // Convert.ToInt32 throws a FormatException on an empty or
                                    // non-numeric field and an OverflowException for a value
                                    // outside the int range. A malformed value therefore stops
                                    // this method partway through the pass.
                                    itemValue = Convert.ToInt32(storeItem[3]);
                                    // slotIconID records the icon index of the current selection,
                                    // next to slotID, which records its grid position.
                                    slotIconID = Convert.ToInt32(storeItem[1]);
                                    // Mods are separated by ';', and each mod is a "code:value"
                                    // pair. Every mod needs a ':', because its[1] is read for most
                                    // codes.
                                    string[] itemMods = storeItem[6].Split(';');

                                    // Codes 6 and 7 print fixed amounts and ignore the value.
                                    // Codes not listed here add nothing.
                                    foreach (string item in itemMods)
                                    {
                                        // An item whose mod field is empty splits into one empty
                                        // mod. Its its[0] is then the empty string, which matches
                                        // no code, so itemStats stays empty and no index error
                                        // occurs.
                                        string[] its = item.Split(':');
                                        // Codes are compared as exact strings, so "05" or " 5"
                                        // match nothing. The tests are separate ifs rather than
                                        // else-ifs, so each mod is checked against every code.
                                        if (its[0] == "0")
                                            itemStats = itemStats + "Damage: " + its[1] + "\n";

                                        if (its[0] == "1")
                                            itemStats = itemStats + "Defence: " + its[1] + "\n";

                                        if (its[0] == "2")
                                            itemStats = itemStats + "Strength: " + its[1] + "\n";

                                        if (its[0] == "3")
                                            itemStats = itemStats + "Magic: " + its[1] + "\n";

                                        if (its[0] == "4")
                                            itemStats = itemStats + "Dexterity: " + its[1] + "\n";

                                        if (its[0] == "5")
                                            itemStats = itemStats + "Vitality: " + its[1] + "\n";

                                        // Codes 10 to 13 each have one label covering both damage
                                        // and defence. The mod's value is printed exactly as
                                        // stored, with no parsing.
                                        if (its[0] == "10")
                                            itemStats = itemStats + "Fire Dmg/Def: " + its[1] + "\n";

                                        if (its[0] == "11")
                                            itemStats = itemStats + "Shock Dmg/Def: " + its[1] + "\n";

                                        if (its[0] == "12")
                                            itemStats = itemStats + "Earth Dmg/Def: " + its[1] + "\n";

                                        if (its[0] == "13")
                                            itemStats = itemStats + "Water Dmg/Def: " + its[1] + "\n";

                                        // Codes 14 to 20 follow the same pattern: a label, the
                                        // stored value and a newline, appended in the order the
                                        // mods appear in the record.
                                        if (its[0] == "14")
                                            itemStats = itemStats + "Barter: " + its[1] + "\n";

                                        if (its[0] == "15")
                                            itemStats = itemStats + "Learning: " + its[1] + "\n";

                                        if (its[0] == "16")
                                            itemStats = itemStats + "Bow: " + its[1] + "\n";

                                        if (its[0] == "17")
                                            itemStats = itemStats + "Luck: " + its[1] + "\n";

                                        if (its[0] == "18")
                                            itemStats = itemStats + "Crit. Strike: " + its[1] + "\n";

                                        if (its[0] == "19")
                                            itemStats = itemStats + "Attack Magic: " + its[1] + "\n";

                                        if (its[0] == "20")
                                            itemStats = itemStats + "Blocking: " + its[1] + "\n";

                                        // Each occurrence of code 6 or 7 appends its line again.
                                        // An item that lists code 6 twice therefore shows two
                                        // Health lines.
                                        if (its[0] == "6")
                                            itemStats = itemStats + "Health: 500\n";

                                        if (its[0] == "7")
                                            itemStats = itemStats + "Mana: 250\n";
                                    }

                                    // The item's type index also picks the equipped slot, so
                                    // itemTyp must be below the number of '|' sections in
                                    // playerEquipped.
                                    string[] playerEqSlots = playerEq[itemTyp].Split(',');

                                    // An empty slot means nothing of this kind is equipped. The
                                    // split above still gives one empty field, which is not read.
                                    if (playerEq[itemTyp] != string.Empty)
                                    {
                                        // Field 0 of the equipped record becomes playerItemName. A
                                        // non-empty value is what makes the details panel draw the
                                        // equipped block.
                                        playerItemName = playerEqSlots[0];
                                        // Field 3 of the equipped record must parse as an int. The
                                        // record also needs at least 7 fields, because field 6 is
                                        // read next. A shorter record throws an
                                        // IndexOutOfRangeException.
                                        playerItemValue = Convert.ToInt32(playerEqSlots[3]);
                                        // An equipped record uses the same field layout as a
                                        // stored one: 0 name, 3 value, 6 mods.
                                        string[] equippedMods = playerEqSlots[6].Split(';');

                                        // The equipped item uses different codes for Health and
                                        // Mana (21 to 28, each a fixed amount) than the stored
                                        // item does (6 and 7). The two lists are separate for this
                                        // reason.
                                        foreach (string item in equippedMods)
                                        {
                                            // Equipped mods are split the same way as the stored
                                            // item's mods. Codes with no branch in this list, such
                                            // as 6 and 7, add nothing to playerItemStats.
                                            string[] its = item.Split(':');
                                            if (its[0] == "0")
                                                playerItemStats = playerItemStats + "Damage: " + its[1] + "\n";

                                            if (its[0] == "1")
                                                playerItemStats = playerItemStats + "Defence: " + its[1] + "\n";

                                            if (its[0] == "2")
                                                playerItemStats = playerItemStats + "Strength: " + its[1] + "\n";

                                            if (its[0] == "3")
                                                playerItemStats = playerItemStats + "Magic: " + its[1] + "\n";

                                            if (its[0] == "4")
                                                playerItemStats = playerItemStats + "Dexterity: " + its[1] + "\n";

                                            if (its[0] == "5")
                                                playerItemStats = playerItemStats + "Vitality: " + its[1] + "\n";

                                            if (its[0] == "10")
                                                playerItemStats = playerItemStats + "Fire Dmg/Def: " + its[1] + "\n";

                                            if (its[0] == "11")
                                                playerItemStats = playerItemStats + "Shock Dmg/Def: " + its[1] + "\n";

                                            if (its[0] == "12")
                                                playerItemStats = playerItemStats + "Earth Dmg/Def: " + its[1] + "\n";

                                            if (its[0] == "13")
                                                playerItemStats = playerItemStats + "Water Dmg/Def: " + its[1] + "\n";

                                            if (its[0] == "14")
                                                playerItemStats = playerItemStats + "Barter: " + its[1] + "\n";

                                            if (its[0] == "15")
                                                playerItemStats = playerItemStats + "Learning: " + its[1] + "\n";

                                            if (its[0] == "16")
                                                playerItemStats = playerItemStats + "Bow: " + its[1] + "\n";

                                            if (its[0] == "17")
                                                playerItemStats = playerItemStats + "Luck: " + its[1] + "\n";

                                            if (its[0] == "18")
                                                playerItemStats = playerItemStats + "Crit. Strike: " + its[1] + "\n";

                                            if (its[0] == "19")
                                                playerItemStats = playerItemStats + "Attack Magic: " + its[1] + "\n";

                                            if (its[0] == "20")
                                                playerItemStats = playerItemStats + "Blocking: " + its[1] + "\n";

                                            // Codes 21 to 24 give Health in four fixed amounts.
                                            // For example, mods "0:12;23:0" give "Damage: 12" and
                                            // "Health: 1000" on separate lines, and the 0 after
                                            // code 23 is ignored.
                                            if (its[0] == "21")
                                                playerItemStats = playerItemStats + "Health: 250\n";

                                            if (its[0] == "22")
                                                playerItemStats = playerItemStats + "Health: 500\n";

                                            if (its[0] == "23")
                                                playerItemStats = playerItemStats + "Health: 1000\n";

                                            if (its[0] == "24")
                                                playerItemStats = playerItemStats + "Health: 2500\n";

                                            // Codes 25 to 28 do the same for Mana, giving fixed
                                            // amounts from 250 up to 2500 whatever the mod's
                                            // value.
                                            if (its[0] == "25")
                                                playerItemStats = playerItemStats + "Mana: 250\n";

                                            if (its[0] == "26")
                                                playerItemStats = playerItemStats + "Mana: 500\n";

                                            if (its[0] == "27")
                                                playerItemStats = playerItemStats + "Mana: 1000\n";

                                            if (its[0] == "28")
                                                playerItemStats = playerItemStats + "Mana: 2500\n";
                                        }
                                    }
                                }
                                // Field 4 equal to "1" marks a stack. The quantity in field 5 is
                                // drawn over the same cell as the button.
                                if (storeItem[4] == "1")
                                {
                                    // itemQuan ends up holding the quantity of the last stackable
                                    // cell drawn, not the quantity of the selected item.
                                    itemQuan = Convert.ToInt32(storeItem[5]);
                                    // The label is drawn after the button, so it paints over the
                                    // icon. A label takes no input, so clicks on the cell still
                                    // reach the button.
                                    GUI.Label(new Rect(50 + c * Width, 145 + r * Height, Width, Height),
                                        storeItem[5], QuanLabel);
                                }
                            }
                            else
                            {
                                // An empty cell is drawn as a label with the single InvButton
                                // style, not as a button with an InvButtonz entry. Clicking it
                                // leaves the current selection unchanged.
                                GUI.Label(new Rect(50 + c * Width, 145 + r * Height, Width, Height),
                                        string.Empty, InvButton);
                            }
                            // The counter advances for empty cells too, so it always equals c +
                            // r*InvCols.
                            slot++;
                        }
                    }

                    //END STORAGE GRID 1
                }
                else
                {
                    // storageCosts is indexed the same way as the chest tabs.
                    GUI.Label(new Rect(60, 200, 400, 70), "This chest is locked, would you like to unlock it for " + storageCosts[0].ToString("n0") + " Gold?", "PlainText");

                    // The prompt and the button both format the cost with "n0", so a cost of 25000
                    // shows with group separators and no decimals.
                    if (GUI.Button(new Rect(50, 280, 400, 50), "Buy Chest: " + storageCosts[0].ToString("n0") + " Gold"))
                    {
                        // Gold is taken only when the full cost is covered. Nothing partial is
                        // charged.
                        if (player.totalGold >= storageCosts[0])
                        {
                            // The in-memory status is set together with the saved key so the chest
                            // opens on this pass. The save call writes it to disk right away.
                            player.DeductGold(storageCosts[0]);
                            // PlayerPrefs keeps this value across sessions. Any code that restores
                            // storageStatus[0] must read this same key.
                            PlayerPrefs.SetInt("storage1status", 1);
                            storageStatus[0] = 1;
                            PlayerPrefs.Save();
                        }
                        else
                        {
                            // With too little gold, a sound plays and the money window opens. The
                            // other two chests only skip the purchase.
                            AudioSource.PlayClipAtPoint(storeSfx[11], GameObject.Find("Camera").transform.position);
                            // trunkActive is not cleared here, so the chest window stays open
                            // while the money window is shown.
                            moneyActive = true;
                        }
                    }
                }
            }
            else if (StorageSelected == 1)
            {
                // The rule is the same as for chest 1: only a status of exactly 1 shows the grid.
                if (storageStatus[1] == 1)
                {
                    // This tab works the same as chest 1, but reads storage2 and uses index 1.
                    string[] chestItems = player.storage2.Split('|');
                    // The counter and cell sizes are declared inside each tab's branch, so every
                    // tab starts from slot 0 with its own 100 by 80 cells.
                    int slot = 0;
                    int Width = 100;
                    int Height = 80;

                    GUI.Box(new Rect(460, 145, 300, 315), string.Empty);

                    if (itemName != string.Empty)
                    {
                        // All three tabs share one details panel. A selection made in one chest
                        // stays on screen after switching tabs, because only a cell click or a
                        // Retrieve or Store press changes itemName.
                        GUI.Label(new Rect((Width * InvCols) + 75, 160, 800, 20), itemName, "InvItemLabel");
                        GUI.Label(new Rect((Width * InvCols) + 75, 190, 250, 20), itemType, "LightText");
                        GUI.Label(new Rect((Width * InvCols) + 75, 220, 250, 20), "Value: " + itemValue.ToString(), "LightText");
                        GUI.Label(new Rect((Width * InvCols) + 75, 240, 250, 50), itemStats, "LightText");

                        if (playerItemName != string.Empty)
                        {
                            GUI.Label(new Rect((Width * InvCols) + 75, 285, 250, 20), playerItemName, "InvItemLabel");
                            GUI.Label(new Rect((Width * InvCols) + 75, 315, 250, 20), itemType + " (Currently Equipped)", "LightText");
                            GUI.Label(new Rect((Width * InvCols) + 75, 345, 250, 20), "Value: " + playerItemValue.ToString("n0"), "LightText");
                            GUI.Label(new Rect((Width * InvCols) + 75, 365, 250, 50), playerItemStats, "LightText");
                        }

                        if (GUI.Button(new Rect((Width * InvCols) + 60, 410, (800 - (ButtonWidth * InvCols) - 100) / 2, 50), "Retrieve"))
                        {
                            // StorageSelected is 1 in this branch, so Retrieve receives the second
                            // chest's index together with the grid index of the selection.
                            player.Retrieve(slotID, StorageSelected);
                            AudioSource.PlayClipAtPoint(storeSfx[0], GameObject.Find("Camera").transform.position);
                            itemName = string.Empty;
                        }
                    }


                    for (int r = 0; r < InvRows; r++)
                    {
                        for (int c = 0; c < InvCols; c++)
                        {
                            string[] playerEq = player.playerEquipped.Split('|');

                            // As with chest 1, the empty check keeps a blank record from being
                            // parsed.
                            if (slot < chestItems.Length && player.storage2 != string.Empty)
                            {
                                int itemTyp;
                                // Records in chest 2 are parsed with the same eight-field layout
                                // as chest 1, so fields 1 to 7 must be present here too.
                                string[] storeItem = chestItems[slot].Split(',');

                                // Fields 1 and 7 are converted on every pass to draw the button,
                                // not only on a click. One bad record in this chest therefore
                                // throws each time this tab is drawn.
                                if (GUI.Button(new Rect(50 + c * Width, 145 + r * Height, Width, Height),
                                    itemIcons[Convert.ToInt32(storeItem[1])],
                                    InvButtonz[Convert.ToInt32(storeItem[7])]))
                                {
                                    AudioSource.PlayClipAtPoint(storeSfx[3], GameObject.Find("Camera").transform.position);

                                    itemStats = string.Empty;
                                    playerItemStats = string.Empty;
                                    playerItemName = string.Empty;

                                    // This index is passed to Retrieve together with
                                    // StorageSelected, which is 1 here.
                                    slotID = c + r * InvCols;
                                    itemName = storeItem[0];
                                    itemType = player.GetType(Convert.ToInt32(storeItem[2]));
                                    itemTyp = Convert.ToInt32(storeItem[2]);
                                    itemValue = Convert.ToInt32(storeItem[3]);
                                    slotIconID = Convert.ToInt32(storeItem[1]);
                                    // The mods are read from field 6. The codes, labels and fixed
                                    // amounts below match chest 1 exactly.
                                    string[] itemMods = storeItem[6].Split(';');

                                    foreach (string item in itemMods)
                                    {
                                        string[] its = item.Split(':');
                                        if (its[0] == "0")
                                            itemStats = itemStats + "Damage: " + its[1] + "\n";

                                        if (its[0] == "1")
                                            itemStats = itemStats + "Defence: " + its[1] + "\n";

                                        if (its[0] == "2")
                                            itemStats = itemStats + "Strength: " + its[1] + "\n";

                                        if (its[0] == "3")
                                            itemStats = itemStats + "Magic: " + its[1] + "\n";

                                        if (its[0] == "4")
                                            itemStats = itemStats + "Dexterity: " + its[1] + "\n";

                                        if (its[0] == "5")
                                            itemStats = itemStats + "Vitality: " + its[1] + "\n";

                                        if (its[0] == "10")
                                            itemStats = itemStats + "Fire Dmg/Def: " + its[1] + "\n";

                                        if (its[0] == "11")
                                            itemStats = itemStats + "Shock Dmg/Def: " + its[1] + "\n";

                                        if (its[0] == "12")
                                            itemStats = itemStats + "Earth Dmg/Def: " + its[1] + "\n";

                                        if (its[0] == "13")
                                            itemStats = itemStats + "Water Dmg/Def: " + its[1] + "\n";

                                        if (its[0] == "14")
                                            itemStats = itemStats + "Barter: " + its[1] + "\n";

                                        if (its[0] == "15")
                                            itemStats = itemStats + "Learning: " + its[1] + "\n";

                                        if (its[0] == "16")
                                            itemStats = itemStats + "Bow: " + its[1] + "\n";

                                        if (its[0] == "17")
                                            itemStats = itemStats + "Luck: " + its[1] + "\n";

                                        if (its[0] == "18")
                                            itemStats = itemStats + "Crit. Strike: " + its[1] + "\n";

                                        if (its[0] == "19")
                                            itemStats = itemStats + "Attack Magic: " + its[1] + "\n";

                                        if (its[0] == "20")
                                            itemStats = itemStats + "Blocking: " + its[1] + "\n";

                                        if (its[0] == "6")
                                            itemStats = itemStats + "Health: 500\n";

                                        if (its[0] == "7")
                                            itemStats = itemStats + "Mana: 250\n";
                                    }

                                    // playerEq[itemTyp] must exist for every item type index found
                                    // in this chest.
                                    string[] playerEqSlots = playerEq[itemTyp].Split(',');

                                    // When the equipped section for this type is empty,
                                    // playerItemName stays empty after the reset above, so the
                                    // equipped block stays hidden.
                                    if (playerEq[itemTyp] != string.Empty)
                                    {
                                        playerItemName = playerEqSlots[0];
                                        playerItemValue = Convert.ToInt32(playerEqSlots[3]);
                                        string[] equippedMods = playerEqSlots[6].Split(';');

                                        foreach (string item in equippedMods)
                                        {
                                            string[] its = item.Split(':');
                                            if (its[0] == "0")
                                                playerItemStats = playerItemStats + "Damage: " + its[1] + "\n";

                                            if (its[0] == "1")
                                                playerItemStats = playerItemStats + "Defence: " + its[1] + "\n";

                                            if (its[0] == "2")
                                                playerItemStats = playerItemStats + "Strength: " + its[1] + "\n";

                                            if (its[0] == "3")
                                                playerItemStats = playerItemStats + "Magic: " + its[1] + "\n";

                                            if (its[0] == "4")
                                                playerItemStats = playerItemStats + "Dexterity: " + its[1] + "\n";

                                            if (its[0] == "5")
                                                playerItemStats = playerItemStats + "Vitality: " + its[1] + "\n";

                                            if (its[0] == "10")
                                                playerItemStats = playerItemStats + "Fire Dmg/Def: " + its[1] + "\n";

                                            if (its[0] == "11")
                                                playerItemStats = playerItemStats + "Shock Dmg/Def: " + its[1] + "\n";

                                            if (its[0] == "12")
                                                playerItemStats = playerItemStats + "Earth Dmg/Def: " + its[1] + "\n";

                                            if (its[0] == "13")
                                                playerItemStats = playerItemStats + "Water Dmg/Def: " + its[1] + "\n";

                                            if (its[0] == "14")
                                                playerItemStats = playerItemStats + "Barter: " + its[1] + "\n";

                                            if (its[0] == "15")
                                                playerItemStats = playerItemStats + "Learning: " + its[1] + "\n";

                                            if (its[0] == "16")
                                                playerItemStats = playerItemStats + "Bow: " + its[1] + "\n";

                                            if (its[0] == "17")
                                                playerItemStats = playerItemStats + "Luck: " + its[1] + "\n";

                                            if (its[0] == "18")
                                                playerItemStats = playerItemStats + "Crit. Strike: " + its[1] + "\n";

                                            if (its[0] == "19")
                                                playerItemStats = playerItemStats + "Attack Magic: " + its[1] + "\n";

                                            if (its[0] == "20")
                                                playerItemStats = playerItemStats + "Blocking: " + its[1] + "\n";

                                            if (its[0] == "21")
                                                playerItemStats = playerItemStats + "Health: 250\n";

                                            if (its[0] == "22")
                                                playerItemStats = playerItemStats + "Health: 500\n";

                                            if (its[0] == "23")
                                                playerItemStats = playerItemStats + "Health: 1000\n";

                                            if (its[0] == "24")
                                                playerItemStats = playerItemStats + "Health: 2500\n";

                                            if (its[0] == "25")
                                                playerItemStats = playerItemStats + "Mana: 250\n";

                                            if (its[0] == "26")
                                                playerItemStats = playerItemStats + "Mana: 500\n";

                                            if (its[0] == "27")
                                                playerItemStats = playerItemStats + "Mana: 1000\n";

                                            if (its[0] == "28")
                                                playerItemStats = playerItemStats + "Mana: 2500\n";
                                        }
                                    }
                                }
                                // This is the quantity overlay for stacks, the same as for chest
                                // 1.
                                if (storeItem[4] == "1")
                                {
                                    itemQuan = Convert.ToInt32(storeItem[5]);
                                    GUI.Label(new Rect(50 + c * Width, 145 + r * Height, Width, Height),
                                        storeItem[5], QuanLabel);
                                }
                            }
                            else
                            {
                                GUI.Label(new Rect(50 + c * Width, 145 + r * Height, Width, Height),
                                        string.Empty, InvButton);
                            }

                            slot++;
                        }
                    }

                    //END STORAGE GRID 2
                }
                else if (Destiny.isDemo)
                {
                    // The demo check comes before the gold offer, so in a demo build chest 2
                    // cannot be bought with gold at all. A full build falls through to the
                    // purchase branch below.
                    GUI.Label(new Rect(60, 200, 400, 70), "This chest is locked, in order for you to unlock it, you must purchase the full version of Daggervale!", "PlainText");

                    // This button sits at y=330, lower than the gold purchase button at y=280. No
                    // gold is involved, and the chest status is not changed here.
                    if (GUI.Button(new Rect(50, 330, 400, 50), "Buy Full Version"))
                    {
                        // The store link is chosen by platform, and Android also branches on the
                        // build's storefront. On other platforms the button does nothing.
                        if (Application.platform == RuntimePlatform.Android)
                        {
                            // On Android, Destiny.amazonBuild picks one of two store links.
                            // Application.OpenURL hands the chosen link to the operating system to
                            // open.
                            if (Destiny.amazonBuild)
                                Application.OpenURL("amzn://apps/android?p=com.wellatec.destiny");
                            else
                                Application.OpenURL("market://details?id=com.wellatec.destiny");
                        }
                        else if (Application.platform == RuntimePlatform.IPhonePlayer)
                        {
                            // Each platform branch opens exactly one link. Afterward the window
                            // stays open and no game state changes.
                            Application.OpenURL("itms://itunes.com/apps/destinyrpg");
                        }
                        else if (Application.platform == RuntimePlatform.MetroPlayerARM || Application.platform == RuntimePlatform.MetroPlayerX86)
                        {
                            Application.OpenURL("ms-windows-store:PDP?PFN=WellaTec.Daggervale_YOUR_PUBLISHER_ID");
                        }
                        else if (Application.platform == RuntimePlatform.WP8Player)
                        {
                            Application.OpenURL("http://windowsphone.com/s?appId=YOUR_WINDOWS_PHONE_APP_ID");
                        }
                    }
                }
                else
                {
                    // The gold offer for chest 2 is reached only when the chest is locked and the
                    // build is not a demo.
                    GUI.Label(new Rect(60, 200, 400, 70), "This chest is locked, would you like to unlock it for " + storageCosts[1].ToString("n0") + " Gold?", "PlainText");

                    if (GUI.Button(new Rect(50, 280, 400, 50), "Buy Chest: " + storageCosts[1].ToString("n0") + " Gold"))
                    {
                        // If gold is short, nothing happens here.
                        if (player.totalGold >= storageCosts[1])
                        {
                            // Gold is deducted only after the balance check has passed, and the
                            // amount is the same cost that the prompt showed.
                            player.DeductGold(storageCosts[1]);
                            // The saved key name ends with the chest number, so this key belongs
                            // to the second chest.
                            PlayerPrefs.SetInt("storage2status", 1);
                            // Setting the status in memory makes the unlocked grid appear on the
                            // next pass without reading PlayerPrefs again.
                            storageStatus[1] = 1;
                            PlayerPrefs.Save();
                        }
                    }
                }

            }
            else if (StorageSelected == 2)
            {
                // Chest 3 splits three ways like chest 2: the grid when unlocked, the store link
                // in a demo build, or otherwise the gold offer.
                if (storageStatus[2] == 1)
                {
                    // This tab works the same as chest 1, but reads storage3 and uses index 2.
                    string[] chestItems = player.storage3.Split('|');
                    int slot = 0;
                    int Width = 100;
                    int Height = 80;

                    GUI.Box(new Rect(460, 145, 300, 315), string.Empty);

                    if (itemName != string.Empty)
                    {
                        GUI.Label(new Rect((Width * InvCols) + 75, 160, 800, 20), itemName, "InvItemLabel");
                        GUI.Label(new Rect((Width * InvCols) + 75, 190, 250, 20), itemType, "LightText");
                        GUI.Label(new Rect((Width * InvCols) + 75, 220, 250, 20), "Value: " + itemValue.ToString(), "LightText");
                        GUI.Label(new Rect((Width * InvCols) + 75, 240, 250, 50), itemStats, "LightText");

                        if (playerItemName != string.Empty)
                        {
                            GUI.Label(new Rect((Width * InvCols) + 75, 285, 250, 20), playerItemName, "InvItemLabel");
                            GUI.Label(new Rect((Width * InvCols) + 75, 315, 250, 20), itemType + " (Currently Equipped)", "LightText");
                            GUI.Label(new Rect((Width * InvCols) + 75, 345, 250, 20), "Value: " + playerItemValue.ToString("n0"), "LightText");
                            GUI.Label(new Rect((Width * InvCols) + 75, 365, 250, 50), playerItemStats, "LightText");
                        }

                        if (GUI.Button(new Rect((Width * InvCols) + 60, 410, (800 - (ButtonWidth * InvCols) - 100) / 2, 50), "Retrieve"))
                        {
                            // StorageSelected is 2 here, so Retrieve takes the selected grid index
                            // from the third chest.
                            player.Retrieve(slotID, StorageSelected);
                            AudioSource.PlayClipAtPoint(storeSfx[0], GameObject.Find("Camera").transform.position);
                            itemName = string.Empty;
                        }
                    }


                    for (int r = 0; r < InvRows; r++)
                    {
                        for (int c = 0; c < InvCols; c++)
                        {
                            string[] playerEq = player.playerEquipped.Split('|');

                            // As before, the empty check keeps a blank record from being parsed.
                            if (slot < chestItems.Length && player.storage3 != string.Empty)
                            {
                                int itemTyp;
                                // A record with fewer than 8 fields throws an
                                // IndexOutOfRangeException when field 7 is read for the button
                                // style, before any click.
                                string[] storeItem = chestItems[slot].Split(',');

                                if (GUI.Button(new Rect(50 + c * Width, 145 + r * Height, Width, Height),
                                    itemIcons[Convert.ToInt32(storeItem[1])],
                                    InvButtonz[Convert.ToInt32(storeItem[7])]))
                                {
                                    AudioSource.PlayClipAtPoint(storeSfx[3], GameObject.Find("Camera").transform.position);

                                    itemStats = string.Empty;
                                    playerItemStats = string.Empty;
                                    playerItemName = string.Empty;

                                    // For example, with InvCols 4, the last cell of the third row
                                    // (c=3, r=2) gives slotID 3 + 2*4 = 11.
                                    slotID = c + r * InvCols;
                                    itemName = storeItem[0];
                                    itemType = player.GetType(Convert.ToInt32(storeItem[2]));
                                    itemTyp = Convert.ToInt32(storeItem[2]);
                                    itemValue = Convert.ToInt32(storeItem[3]);
                                    slotIconID = Convert.ToInt32(storeItem[1]);
                                    string[] itemMods = storeItem[6].Split(';');

                                    foreach (string item in itemMods)
                                    {
                                        string[] its = item.Split(':');
                                        if (its[0] == "0")
                                            itemStats = itemStats + "Damage: " + its[1] + "\n";

                                        if (its[0] == "1")
                                            itemStats = itemStats + "Defence: " + its[1] + "\n";

                                        if (its[0] == "2")
                                            itemStats = itemStats + "Strength: " + its[1] + "\n";

                                        if (its[0] == "3")
                                            itemStats = itemStats + "Magic: " + its[1] + "\n";

                                        if (its[0] == "4")
                                            itemStats = itemStats + "Dexterity: " + its[1] + "\n";

                                        if (its[0] == "5")
                                            itemStats = itemStats + "Vitality: " + its[1] + "\n";

                                        if (its[0] == "10")
                                            itemStats = itemStats + "Fire Dmg/Def: " + its[1] + "\n";

                                        if (its[0] == "11")
                                            itemStats = itemStats + "Shock Dmg/Def: " + its[1] + "\n";

                                        if (its[0] == "12")
                                            itemStats = itemStats + "Earth Dmg/Def: " + its[1] + "\n";

                                        if (its[0] == "13")
                                            itemStats = itemStats + "Water Dmg/Def: " + its[1] + "\n";

                                        if (its[0] == "14")
                                            itemStats = itemStats + "Barter: " + its[1] + "\n";

                                        if (its[0] == "15")
                                            itemStats = itemStats + "Learning: " + its[1] + "\n";

                                        if (its[0] == "16")
                                            itemStats = itemStats + "Bow: " + its[1] + "\n";

                                        if (its[0] == "17")
                                            itemStats = itemStats + "Luck: " + its[1] + "\n";

                                        if (its[0] == "18")
                                            itemStats = itemStats + "Crit. Strike: " + its[1] + "\n";

                                        if (its[0] == "19")
                                            itemStats = itemStats + "Attack Magic: " + its[1] + "\n";

                                        if (its[0] == "20")
                                            itemStats = itemStats + "Blocking: " + its[1] + "\n";

                                        if (its[0] == "6")
                                            itemStats = itemStats + "Health: 500\n";

                                        if (its[0] == "7")
                                            itemStats = itemStats + "Mana: 250\n";
                                    }

                                    // The item type index must be in range for playerEquipped.
                                    string[] playerEqSlots = playerEq[itemTyp].Split(',');

                                    if (playerEq[itemTyp] != string.Empty)
                                    {
                                        playerItemName = playerEqSlots[0];
                                        playerItemValue = Convert.ToInt32(playerEqSlots[3]);
                                        string[] equippedMods = playerEqSlots[6].Split(';');

                                        foreach (string item in equippedMods)
                                        {
                                            string[] its = item.Split(':');
                                            if (its[0] == "0")
                                                playerItemStats = playerItemStats + "Damage: " + its[1] + "\n";

                                            if (its[0] == "1")
                                                playerItemStats = playerItemStats + "Defence: " + its[1] + "\n";

                                            if (its[0] == "2")
                                                playerItemStats = playerItemStats + "Strength: " + its[1] + "\n";

                                            if (its[0] == "3")
                                                playerItemStats = playerItemStats + "Magic: " + its[1] + "\n";

                                            if (its[0] == "4")
                                                playerItemStats = playerItemStats + "Dexterity: " + its[1] + "\n";

                                            if (its[0] == "5")
                                                playerItemStats = playerItemStats + "Vitality: " + its[1] + "\n";

                                            if (its[0] == "10")
                                                playerItemStats = playerItemStats + "Fire Dmg/Def: " + its[1] + "\n";

                                            if (its[0] == "11")
                                                playerItemStats = playerItemStats + "Shock Dmg/Def: " + its[1] + "\n";

                                            if (its[0] == "12")
                                                playerItemStats = playerItemStats + "Earth Dmg/Def: " + its[1] + "\n";

                                            if (its[0] == "13")
                                                playerItemStats = playerItemStats + "Water Dmg/Def: " + its[1] + "\n";

                                            if (its[0] == "14")
                                                playerItemStats = playerItemStats + "Barter: " + its[1] + "\n";

                                            if (its[0] == "15")
                                                playerItemStats = playerItemStats + "Learning: " + its[1] + "\n";

                                            if (its[0] == "16")
                                                playerItemStats = playerItemStats + "Bow: " + its[1] + "\n";

                                            if (its[0] == "17")
                                                playerItemStats = playerItemStats + "Luck: " + its[1] + "\n";

                                            if (its[0] == "18")
                                                playerItemStats = playerItemStats + "Crit. Strike: " + its[1] + "\n";

                                            if (its[0] == "19")
                                                playerItemStats = playerItemStats + "Attack Magic: " + its[1] + "\n";

                                            if (its[0] == "20")
                                                playerItemStats = playerItemStats + "Blocking: " + its[1] + "\n";

                                            if (its[0] == "21")
                                                playerItemStats = playerItemStats + "Health: 250\n";

                                            if (its[0] == "22")
                                                playerItemStats = playerItemStats + "Health: 500\n";

                                            if (its[0] == "23")
                                                playerItemStats = playerItemStats + "Health: 1000\n";

                                            if (its[0] == "24")
                                                playerItemStats = playerItemStats + "Health: 2500\n";

                                            if (its[0] == "25")
                                                playerItemStats = playerItemStats + "Mana: 250\n";

                                            if (its[0] == "26")
                                                playerItemStats = playerItemStats + "Mana: 500\n";

                                            if (its[0] == "27")
                                                playerItemStats = playerItemStats + "Mana: 1000\n";

                                            if (its[0] == "28")
                                                playerItemStats = playerItemStats + "Mana: 2500\n";
                                        }
                                    }
                                }
                                // This is the quantity overlay for stacks.
                                if (storeItem[4] == "1")
                                {
                                    itemQuan = Convert.ToInt32(storeItem[5]);
                                    GUI.Label(new Rect(50 + c * Width, 145 + r * Height, Width, Height),
                                        storeItem[5], QuanLabel);
                                }
                            }
                            else
                            {
                                GUI.Label(new Rect(50 + c * Width, 145 + r * Height, Width, Height),
                                        string.Empty, InvButton);
                            }

                            slot++;
                        }
                    }

                    //END STORAGE GRID 3
                }
                else if (Destiny.isDemo)
                {
                    // In a demo build, chest 3 shows the same full-version prompt and the same
                    // platform links as chest 2.
                    GUI.Label(new Rect(60, 200, 400, 70), "This chest is locked, in order for you to unlock it, you must purchase the full version of Daggervale!", "PlainText");

                    if (GUI.Button(new Rect(50, 330, 400, 50), "Buy Full Version"))
                    {
                        if (Application.platform == RuntimePlatform.Android)
                        {
                            if (Destiny.amazonBuild)
                                Application.OpenURL("amzn://apps/android?p=com.wellatec.destiny");
                            else
                                Application.OpenURL("market://details?id=com.wellatec.destiny");
                        }
                        else if (Application.platform == RuntimePlatform.IPhonePlayer)
                        {
                            Application.OpenURL("itms://itunes.com/apps/destinyrpg");
                        }
                        else if (Application.platform == RuntimePlatform.MetroPlayerARM || Application.platform == RuntimePlatform.MetroPlayerX86)
                        {
                            Application.OpenURL("ms-windows-store:PDP?PFN=WellaTec.Daggervale_YOUR_PUBLISHER_ID");
                        }
                        else if (Application.platform == RuntimePlatform.WP8Player)
                        {
                            Application.OpenURL("http://windowsphone.com/s?appId=YOUR_WINDOWS_PHONE_APP_ID");
                        }
                    }
                }
                else
                {
                    // storageCosts needs at least three entries, one for each chest tab, with
                    // index 2 used for the third chest.
                    GUI.Label(new Rect(60, 200, 400, 70), "This chest is locked, would you like to unlock it for " + storageCosts[2].ToString("n0") + 
                        " Gold?", "PlainText");

                    if (GUI.Button(new Rect(50, 280, 400, 50), "Buy Chest: " + 
                        storageCosts[2].ToString("n0") + " Gold"))
                    {
                        // If gold is short, nothing happens here.
                        if (player.totalGold >= storageCosts[2])
                        {
                            // This is the same order as for the other chests: deduct, write the
                            // saved key, set the in-memory status, then save. It uses index 2 and
                            // the third chest's key.
                            player.DeductGold(storageCosts[2]);
                            PlayerPrefs.SetInt("storage3status", 1);
                            storageStatus[2] = 1;
                            PlayerPrefs.Save();
                        }
                    }
                }

            }
        }
        else if (StoragePage == 1)
        {
            // Inventory records use the same ',' field layout as chest records.
            string[] inventoryItems = player.playerItems.Split('|');
            // slot indexes inventoryItems here. It advances for every cell, the same as the chest
            // counters.
            int slot = 0;

            // The box is drawn where it is on the chest pages, so the details panel stays in place
            // when the page changes.
            GUI.Box(new Rect(460, 145, 300, 315), string.Empty);

            if (itemName != string.Empty)
            {
                // This page places the details by ButtonWidth instead of the local Width of 100
                // used on the chest pages. Both give x=475 when ButtonWidth is 100.
                GUI.Label(new Rect((ButtonWidth * InvCols) + 75, 160, 800, 20), itemName, "InvItemLabel");
                GUI.Label(new Rect((ButtonWidth * InvCols) + 75, 190, 250, 20), itemType, "LightText");
                GUI.Label(new Rect((ButtonWidth * InvCols) + 75, 220, 250, 20), "Value: " + itemValue.ToString(), "LightText");
                // Unlike the chest pages, this page never draws the equipped comparison.
                // playerItemName is cleared on a click but not shown here.
                GUI.Label(new Rect((ButtonWidth * InvCols) + 75, 240, 250, 50), itemStats, "LightText");

                // Store is the action on this page. It moves the selected slot into the chest
                // chosen by StorageSelected.
                if (GUI.Button(new Rect((ButtonWidth * InvCols) + 60, 410, (800 - (ButtonWidth * InvCols) - 100) / 2, 50), "Store"))
                {
                    // This page plays clip 0 before calling Store, while the chest pages play it
                    // after calling Retrieve. Both use the same clip.
                    AudioSource.PlayClipAtPoint(storeSfx[0], GameObject.Find("Camera").transform.position);
                    // Here the selection is cleared before the call, while the chest pages clear
                    // it after Retrieve. Either order hides the panel on the next pass.
                    itemName = string.Empty;
                    // StorageSelected keeps whichever chest tab was last picked on page 0. Storing
                    // goes into that chest even though its tab bar is not drawn on this page.
                    player.Store(slotID, StorageSelected);
                }
            }

            // The inventory uses the same InvRows by InvCols bound, so inventory records beyond
            // that count are neither drawn nor selectable.
            for (int r = 0; r < InvRows; r++)
            {
                for (int c = 0; c < InvCols; c++)
                {
                    string[] playerEq = player.playerEquipped.Split('|');

                    // As on the chest pages, an empty string would split into one blank record.
                    if (slot < inventoryItems.Length && player.playerItems != string.Empty)
                    {
                        int itemTyp;
                        // An inventory record splits into the same eight fields as a chest record.
                        // Fields 1 and 7 are converted on every pass to draw the button.
                        string[] playerItem = inventoryItems[slot].Split(',');

                        // This grid starts at y=100 and uses ButtonWidth and ButtonHeight, so its
                        // slots are spaced differently from the chest grid at y=145.
                        if (GUI.Button(new Rect(50 + c * ButtonWidth, 100 + r * ButtonHeight, ButtonWidth, ButtonHeight),
                            itemIcons[Convert.ToInt32(playerItem[1])],
                            InvButtonz[Convert.ToInt32(playerItem[7])]))
                        {
                            AudioSource.PlayClipAtPoint(storeSfx[3], GameObject.Find("Camera").transform.position);
                            itemStats = string.Empty;
                            playerItemStats = string.Empty;
                            playerItemName = string.Empty;

                            // slotID is the index into playerItems, and Store uses it.
                            slotID = c + r * InvCols;
                            // These fields are the same ones a chest click sets, so the details
                            // panel now shows the inventory item instead.
                            itemName = playerItem[0];
                            itemType = player.GetType(Convert.ToInt32(playerItem[2]));
                            itemTyp = Convert.ToInt32(playerItem[2]);
                            itemValue = Convert.ToInt32(playerItem[3]);
                            slotIconID = Convert.ToInt32(playerItem[1]);
                            // The mods use the same ';' and ':' separators as on the chest pages,
                            // but the text built below is laid out differently.
                            string[] itemMods = playerItem[6].Split(';');
                            // num counts mods so the last one can be left without a separator.
                            int num = 0;

                            // Only Damage and Defence end with a newline. The rest are joined on
                            // one line with " - ".
                            foreach (string item in itemMods)
                            {
                                string[] its = item.Split(':');
                                // Damage and Defence each end their own line, as they do on the
                                // chest pages.
                                if (its[0] == "0")
                                    itemStats = itemStats + "Damage: " + its[1] + "\n";

                                if (its[0] == "1")
                                    itemStats = itemStats + "Defence: " + its[1] + "\n";

                                // From code 2 onward no newline is appended. The separator check
                                // at the end of the loop joins these entries.
                                if (its[0] == "2")
                                    itemStats = itemStats + "Strength: " + its[1];

                                if (its[0] == "3")
                                    itemStats = itemStats + "Magic: " + its[1];

                                if (its[0] == "4")
                                    itemStats = itemStats + "Dexterity: " + its[1];

                                if (its[0] == "5")
                                    itemStats = itemStats + "Vitality: " + its[1];

                                if (its[0] == "10")
                                    itemStats = itemStats + "Fire Dmg/Def: " + its[1];

                                if (its[0] == "11")
                                    itemStats = itemStats + "Shock Dmg/Def: " + its[1];

                                if (its[0] == "12")
                                    itemStats = itemStats + "Earth Dmg/Def: " + its[1];

                                if (its[0] == "13")
                                    itemStats = itemStats + "Water Dmg/Def: " + its[1];

                                if (its[0] == "14")
                                    itemStats = itemStats + "Barter: " + its[1];

                                if (its[0] == "15")
                                    itemStats = itemStats + "Learning: " + its[1];

                                if (its[0] == "16")
                                    itemStats = itemStats + "Bow: " + its[1];

                                if (its[0] == "17")
                                    itemStats = itemStats + "Luck: " + its[1];

                                if (its[0] == "18")
                                    itemStats = itemStats + "Crit. Strike: " + its[1];

                                if (its[0] == "19")
                                    itemStats = itemStats + "Attack Magic: " + its[1];

                                if (its[0] == "20")
                                    itemStats = itemStats + "Blocking: " + its[1];

                                // Codes 6 and 7 print the same fixed amounts as on the chest
                                // pages, here without a newline.
                                if (its[0] == "6")
                                    itemStats = itemStats + "Health: 500";

                                if (its[0] == "7")
                                    itemStats = itemStats + "Mana: 250";

                                // For example, mods "0:5;2:3;3:4" give "Damage: 5\nStrength: 3 -
                                // Magic: 4". No separator is added after the last mod or after
                                // codes 0 and 1.
                                if (num != itemMods.Length - 1 && its[0] != "0" && its[0] != "1")
                                    itemStats = itemStats + " - ";

                                // num counts every mod, including codes with no branch. For
                                // example, mods "1:10;5:2;6:0" give "Defence: 10", a newline, then
                                // "Vitality: 2 - Health: 500".
                                num++;
                            }
                        }
                        // This is the quantity overlay, drawn over the inventory cell.
                        if (playerItem[4] == "1")
                        {
                            // Field 5 is printed as text and also parsed into itemQuan, so a
                            // non-numeric quantity on a stackable inventory item throws here.
                            itemQuan = Convert.ToInt32(playerItem[5]);
                            GUI.Label(new Rect(50 + c * ButtonWidth, 100 + r * ButtonHeight, ButtonWidth, ButtonHeight),
                                playerItem[5], QuanLabel);
                        }
                    }
                    else
                    {
                        // Empty inventory cells use the ButtonWidth by ButtonHeight size, so they
                        // line up with the filled cells around them.
                        GUI.Label(new Rect(50 + c * ButtonWidth, 100 + r * ButtonHeight, ButtonWidth, ButtonHeight),
                                string.Empty, InvButton);
                    }

                    // The counter advances for every cell, so it matches c + r*InvCols.
                    slot++;
                }
            }

            // END GRID 4
        }
    }
}

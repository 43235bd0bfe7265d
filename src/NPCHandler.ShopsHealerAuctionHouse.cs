/*
 * Draws the town's trading and healing windows and the online marketplace, one GUI pass at a time.
 * DamianWin and LukeWin greet through ShopGreeting and then share the DamianShop grid over
 * damianItems, ViolaWin restores health and mana, and AuctionHouse pages through posts that AHTab
 * fetches. Items travel as comma-separated records joined by '|' into strings such as
 * player.playerItems; the fields read here are 0 name, 1 icon, 2 type slot, 3 value, 4 stack flag,
 * 5 quantity, 6 stats and 7 style. Selections live in fields that every window shares, so each
 * panel checks its own selection before drawing. Marketplace requests go through AHSend, whose
 * replies update the lists, purse and save in a later frame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class NPCHandler : MonoBehaviour
{
    /// <summary>
    /// Index into LukeOps: page 1 shows the shared stock grid, and any other page shows the
    /// full-version pitch.
    /// </summary>
    private int LukePage;
    /// <summary>
    /// Toolbar labels whose index is AHPage: 0 Browse, 1 Search, 2 Sell, 3 My Posts and 4 Bank.
    /// Bank is reached by AuctionHouse's final else.
    /// </summary>
    private string[] AHOps = { "Browse", "Search", "Sell", "My Posts", "Bank" };
    /// <summary>
    /// Cleared whenever AuctionHouse draws with ahActive false, so every opening fetches Browse
    /// again.
    /// </summary>
    private bool ahShown; // the marketplace pages were drawn since the window opened
    /// <summary>
    /// Only the Search button sets it, and any toolbar change clears it, so Prev, Next and Page
    /// reload search results while it holds.
    /// </summary>
    private bool ahSearch; // ahbrowselist holds Search results rather than GetPosts pages

    void DamianWin(int winID)
    {
        // The grid appears on the same pass the Yes button is clicked, because ShopGreeting
        // returns the Menus value after handling the click.
        if (ShopGreeting(ref DamianActive, "Ah, a customer! I am Damian, the towns smith. Every blade and every plate in my forge was hammered out right here in Oakvale, and they will serve you well down in that dungeon.\n\nWould you like to see what I have to offer?"))
        {
            DamianShop();
        }
    }

    void LukeWin(int winID)
    {
        if (!ShopGreeting(ref LukeActive, "Welcome to my emporium traveller! I am Luke, and I trade in wares from every corner of the realm, some from lands much further away than you would think.\n\nWould you like to see what I have to offer?"))
        {
            return;
        }
        // Nothing here resets LukePage, so the chosen page is kept between openings.
        LukePage = GUI.Toolbar(new Rect(50, 45, 240, 50), LukePage, LukeOps);
        if (LukePage == 1)
        {
            DamianShop();
            return;
        }
        GUI.Label(new Rect(70, 110, 660, 280), "My rarest wares come from beyond the realm, and they are only sold with the full version of the game: more gear, more quests and the Arena await you there!\n\nWould you like to get the full version now?", "PlainText");
        if (GUI.Button(new Rect(70, 410, 350, 64), "Buy Full Version"))
        {
            // The store page only opens; nothing is granted in the game. Other platforms do
            // nothing.
            if (Application.platform == RuntimePlatform.Android)
            {
                // On Android, Destiny.amazonBuild chooses which of two store link schemes opens.
                if (Destiny.amazonBuild)
                    Application.OpenURL("amzn://apps/android?p=" + "YOUR_ANDROID_PACKAGE_NAME");
                else
                    Application.OpenURL("market://details?id=" + "YOUR_ANDROID_PACKAGE_NAME");
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                Application.OpenURL("itms://itunes.com/apps/destinyrpg");
            }
            else if (Application.platform == RuntimePlatform.WSAPlayerARM || Application.platform == RuntimePlatform.WSAPlayerX86)
            {
                Application.OpenURL("ms-windows-store:PDP?PFN=YOUR_PACKAGE_FAMILY_NAME");
            }
            else if (Application.platform == RuntimePlatform.WP8Player)
            {
                Application.OpenURL("http://windowsphone.com/s?appId=YOUR_WINDOWS_PHONE_APP_ID");
            }
        }
    }

    /// <summary>
    /// The gold total and the close path (back key or close button) of the trading windows.
    /// </summary>
    void GoldAndClose(ref bool active)
    {
        // The purse is drawn with "n0", which groups thousands and shows no decimals.
        GUI.DrawTexture(new Rect(300, 40, 200, 30), goldBg);
        GUI.DrawTexture(new Rect(305, 40, 30, 30), goldIcon);
        GUI.Label(new Rect(360, 40, 250, 30), player.totalGold.ToString("n0"), goldFont);
        // The window's active flag comes by ref, so this one helper closes whichever window passed
        // its flag. backPressed is reset here so the back key is not handled twice.
        if (hud.backPressed || GUI.Button(new Rect(770, 27, 32, 32), exitButton, "PlainText"))
        {
            // Closing resets hud.Menus, unpauses and gives interaction back to the Interactor.
            // ShopGreeting's No button does the same, except that it does not clear backPressed.
            hud.Menus = 0;
            UnPauseGame();
            active = false;
            AudioSource.PlayClipAtPoint(storeSfx[2], GameObject.Find("Camera").transform.position);
            inter.canInteract = true;
            hud.backPressed = false;
        }
    }

    /// <summary>
    /// The greeting (Menus 0) of Damian's and Luke's windows; true once the player has asked to
    /// see the wares (Menus 1).
    /// </summary>
    bool ShopGreeting(ref bool active, string greeting)
    {
        // The purse and close button are drawn before anything else, so the window can be closed
        // from both the greeting and the wares.
        GoldAndClose(ref active);
        // Menus is the handler's own page field, not hud.Menus: 0 is the greeting and 1 is the
        // wares.
        if (Menus == 0)
        {
            GUI.Label(new Rect(70, 100, 660, 280), greeting, "PlainText");
            if (GUI.Button(new Rect(70, 410, 200, 64), "Yes Please!"))
            {
                Menus = 1;
                AudioSource.PlayClipAtPoint(storeSfx[2], GameObject.Find("Camera").transform.position);
            }
            if (GUI.Button(new Rect(540, 410, 200, 64), "No thanks."))
            {
                hud.Menus = 0;
                UnPauseGame();
                active = false;
                AudioSource.PlayClipAtPoint(storeSfx[2], GameObject.Find("Camera").transform.position);
                inter.canInteract = true;
            }
        }
        return Menus == 1;
    }

    /// <summary>
    /// The buy/sell grid over damianItems, the stock Damian and Luke share, with ChaseWin's rules:
    /// the buy price is the value divided by 1 + 5% per barter point but never above the value,
    /// the sell price is half the value times 1 + 5% per barter point but never above the value,
    /// a stack sells one unit at a time, and only unstackable sales count in itemsSold.
    /// </summary>
    void DamianShop()
    {
        // InvPage 0 lists the shop's stock to buy and 1 lists the player's bag to sell. The detail
        // panel takes the width left to the right of the grid.
        InvPage = GUI.Toolbar(new Rect(ButtonWidth * InvCols + 60, 100, 800 - ButtonWidth * InvCols - 100, 50), InvPage, InvOps);
        GUI.Box(new Rect(ButtonWidth * InvCols + 60, 150, 800 - ButtonWidth * InvCols - 100, 305), string.Empty);
        // Both lists are split before any button is handled, so a buy or sale this pass works on
        // the state the grid was drawn from.
        string[] inventoryItems = player.playerItems.Split('|');
        string[] shopItems = damianItems.Split('|');
        string list = InvPage == 0 ? damianItems : player.playerItems;
        string[] items = list.Split('|');
        // Cells fill row by row. With InvCols of 4, for example, i = 5 sits in column 1 of row 1.
        for (int i = 0; i < InvRows * InvCols; i++)
        {
            Rect cell = new Rect(50 + i % InvCols * ButtonWidth, 100 + i / InvCols * ButtonHeight, ButtonWidth, ButtonHeight);
            // An empty list still splits into one empty record, hence the string.Empty check.
            // Slots past the last record get an empty label so the grid keeps its shape.
            if (i >= items.Length || list == string.Empty)
            {
                GUI.Label(cell, string.Empty, InvButton);
                continue;
            }
            string[] item = items[i].Split(',');
            // Field 1 picks the icon and field 7 picks the cell style.
            if (GUI.Button(cell, itemIcons[Convert.ToInt32(item[1])], InvButtonz[Convert.ToInt32(item[7])]))
            {
                AudioSource.PlayClipAtPoint(storeSfx[3], GameObject.Find("Camera").transform.position);
                slotID = i;
                int value = Convert.ToInt32(item[3]);
                if (InvPage == 0)
                {
                    // slotID is shared with the sell page, so its selection is dropped.
                    itemName = string.Empty;
                    BuyitemName = item[0];
                    BuyitemType = player.GetType(Convert.ToInt32(item[2]));
                    // Buy price: a value of 100 at barter 4 gives 100 / 1.2 = 83.3, rounded to 83.
                    // Min keeps the price at or below the value.
                    BuyitemValue = Math.Min(Convert.ToInt32(value / (player.barterSkill * 0.05f + 1f)), value);
                    BuyitemStats = StatText(item[6], " - ");
                    // itemData keeps the whole record, so the panel can check the item is still in
                    // stock and the buy adds it unchanged.
                    itemData = items[i];
                    // The item now worn in the same slot is shown beside it for comparison.
                    string[] equippedItems = player.playerEquipped.Split('|');
                    // Field 2 is both the item's type and its slot index in playerEquipped. A slot
                    // past the list, or an empty one, leaves playerItemName empty, and no
                    // comparison is drawn.
                    string[] equipped = (Convert.ToInt32(item[2]) < equippedItems.Length ? equippedItems[Convert.ToInt32(item[2])] : string.Empty).Split(',');
                    playerItemName = equipped[0];
                    if (playerItemName != string.Empty)
                    {
                        playerItemValue = Convert.ToInt32(equipped[3]);
                        playerItemStats = StatText(equipped[6], " - ");
                    }
                }
                else
                {
                    itemName = item[0];
                    itemType = player.GetType(Convert.ToInt32(item[2]));
                    // Sell price for one unit: a value of 100 gives 50 at barter 0, 60 at barter
                    // 4, and 125 capped to 100 at barter 30.
                    itemValue = Math.Min(Convert.ToInt32(value / 2f * (player.barterSkill * 0.05f + 1f)), value);
                    itemStats = StatText(item[6], "\n");
                }
            }
            // Stacks (field 4 is "1") show their quantity from field 5 over the icon.
            if (item[4] == "1")
            {
                GUI.Label(cell, item[5], QuanLabel);
            }
        }
        // The selection fields are shared with the other shops, so the buy panel only shows a
        // record that is still at slotID in this stock.
        if (InvPage == 0 && BuyitemName != string.Empty && slotID < shopItems.Length && shopItems[slotID] == itemData)
        {
            GUI.Label(new Rect(ButtonWidth * InvCols + 75, 160, 800, 20), BuyitemName, "PlainText");
            GUI.Label(new Rect(ButtonWidth * InvCols + 75, 190, 800, 20), BuyitemType, "LightText");
            GUI.Label(new Rect(ButtonWidth * InvCols + 75, 220, 800, 20), "Value: " + BuyitemValue, "LightText");
            GUI.Label(new Rect(ButtonWidth * InvCols + 75, 240, 800, 50), BuyitemStats, "LightText");
            if (playerItemName != string.Empty)
            {
                GUI.Label(new Rect(ButtonWidth * InvCols + 75, 285, 800, 20), playerItemName, "InvItemLabel");
                GUI.Label(new Rect(ButtonWidth * InvCols + 75, 315, 800, 20), BuyitemType + " (Currently Equipped)", "LightText");
                GUI.Label(new Rect(ButtonWidth * InvCols + 75, 345, 800, 20), "Value: " + playerItemValue.ToString("n0"), "LightText");
                GUI.Label(new Rect(ButtonWidth * InvCols + 75, 365, 800, 50), playerItemStats, "LightText");
            }
            if (GUI.Button(new Rect(ButtonWidth * InvCols + 60, 400, (800 - ButtonWidth * InvCols - 100) / 2, 64), "Buy"))
            {
                // Gold is checked before bag space, and a shortfall also sets moneyActive. A bag
                // holds 16 records, counted from the split taken before the click.
                if (player.totalGold < BuyitemValue)
                {
                    AudioSource.PlayClipAtPoint(storeSfx[11], GameObject.Find("Camera").transform.position);
                    moneyActive = true;
                }
                else if (inventoryItems.Length == 16)
                {
                    AudioSource.PlayClipAtPoint(storeSfx[10], GameObject.Find("Camera").transform.position);
                }
                else
                {
                    // Gold, bag and stock change together. The stock record is removed by
                    // position, and the match check above ties that position to itemData.
                    player.DeductGold(BuyitemValue);
                    player.AddItem(itemData);
                    List<string> stock = new List<string>(shopItems);
                    stock.RemoveAt(slotID);
                    damianItems = string.Join("|", stock);
                    // Clearing BuyitemName hides the panel until another cell is clicked.
                    BuyitemName = string.Empty;
                    AudioSource.PlayClipAtPoint(storeSfx[1], GameObject.Find("Camera").transform.position);
                }
            }
        }
        // Only sell-page clicks set itemName, and buy-page clicks clear it, so this panel always
        // belongs to a bag slot.
        if (InvPage == 1 && itemName != string.Empty)
        {
            GUI.Label(new Rect(ButtonWidth * InvCols + 75, 160, 800, 20), itemName, "PlainText");
            GUI.Label(new Rect(ButtonWidth * InvCols + 75, 200, 800, 20), itemType, "LightText");
            GUI.Label(new Rect(ButtonWidth * InvCols + 75, 240, 800, 20), "Value: " + itemValue, "LightText");
            GUI.Label(new Rect(ButtonWidth * InvCols + 75, 260, 800, 20), itemStats, "LightText");
            if (GUI.Button(new Rect(ButtonWidth * InvCols + 60, 400, (800 - ButtonWidth * InvCols - 100) / 2, 64), "Sell"))
            {
                // slotID indexes the bag as it was split at the top of this pass.
                string[] soldItem = inventoryItems[slotID].Split(',');
                player.AddGold(itemValue);
                // A stack of more than one loses a single unit and is written back in place. For
                // example, quantity 3 becomes 2 and pays for one unit.
                if (soldItem[4] == "1" && Convert.ToInt32(soldItem[5]) > 1)
                {
                    soldItem[5] = (Convert.ToInt32(soldItem[5]) - 1).ToString();
                    inventoryItems[slotID] = string.Join(",", soldItem);
                    player.playerItems = string.Join("|", inventoryItems);
                }
                else
                {
                    // The last unit of a stack, or an unstackable item, leaves the bag through
                    // RemoveItem. Only the unstackable case counts towards itemsSold.
                    player.RemoveItem(slotID);
                    if (soldItem[4] != "1")
                    {
                        player.itemsSold++;
                    }
                }
                // Removing a slot can shift the slots after it, so the selection is dropped and
                // the next sale needs a fresh click.
                itemName = string.Empty;
                AudioSource.PlayClipAtPoint(storeSfx[1], GameObject.Find("Camera").transform.position);
            }
        }
    }

    /// <summary>
    /// Names an item's stats ("id:value;...") the way the filter list does; ids 21 to 28 are the
    /// potions' fixed Health and Mana amounts.
    /// </summary>
    string StatText(string stats, string separator)
    {
        List<string> lines = new List<string>();
        // Ids listed in AHFilterTypeIDs take the filter names first. Other ids from 21 to 28 are
        // potions: 21-24 give Health and 25-28 give Mana, with the amount picked by (id - 21) % 4.
        // So 23 gives Health: 1000 and 26 gives Mana: 500. Any other id is left out.
        foreach (string stat in stats.Split(';'))
        {
            string[] parts = stat.Split(':');
            int id = Array.IndexOf(AHFilterTypeIDs, parts[0]);
            if (id >= 0)
                lines.Add(AHFilterTypes[id] + ": " + parts[1]);
            else if (int.TryParse(parts[0], out id) && id > 20 && id < 29)
                lines.Add((id < 25 ? "Health: " : "Mana: ") + new[] { 250, 500, 1000, 2500 }[(id - 21) % 4]);
        }
        return string.Join(separator, lines);
    }

    void ViolaWin(int winID)
    {
        // The same closing path as GoldAndClose, without the purse.
        if (hud.backPressed || GUI.Button(new Rect(770, 27, 32, 32), exitButton, "PlainText"))
        {
            hud.Menus = 0;
            UnPauseGame();
            ViolaActive = false;
            AudioSource.PlayClipAtPoint(storeSfx[2], GameObject.Find("Camera").transform.position);
            inter.canInteract = true;
            hud.backPressed = false;
        }
        GUI.Label(new Rect(70, 100, 660, 280), "Welcome traveller, I am Eric, the towns healer. That dungeon is no place for the weary, sit down a while and I will get you patched up and fully rested!", "PlainText");
        if (GUI.Button(new Rect(70, 410, 200, 64), "Heal me"))
        {
            // Adds exactly the missing amount, so a player at 150 of 200 HP gains 50. No gold is
            // taken.
            player.AddHealth(player.playerMaxHP - player.playerCurrentHP);
            player.AddMana(player.playerMaxMP - player.playerCurrentMP);
            AudioSource.PlayClipAtPoint(storeSfx[1], GameObject.Find("Camera").transform.position);
        }
        if (GUI.Button(new Rect(540, 410, 200, 64), "Leave"))
        {
            hud.Menus = 0;
            UnPauseGame();
            ViolaActive = false;
            AudioSource.PlayClipAtPoint(storeSfx[2], GameObject.Find("Camera").transform.position);
            inter.canInteract = true;
        }
    }

    /// <summary>
    /// Kristin's marketplace. Logged out it shows the login form; logged in, a toolbar of pages:
    /// Browse (GetPosts or Search results, 8 a page), Search (stat filters), Sell (post an
    /// inventory item), My Posts (FetchOrders, 8 a page) and Bank. Posts are "id#price#item"
    /// records, own posts add "#state" (1 sold).
    /// </summary>
    void AuctionHouse(int winID)
    {
        GoldAndClose(ref ahActive);
        ahShown = ahShown && ahActive;
        // With no session id, only the login form is drawn.
        if (destiny.sid == string.Empty)
        {
            LoginForm();
            return;
        }
        int page = GUI.Toolbar(new Rect(50, 95, 710, 50), AHPage, AHOps);
        // A fetch happens only when the page changes or on the first pass of an opening, not on
        // every GUI pass.
        if (page != AHPage || !ahShown)
        {
            // Each opening starts on plain Browse, whose request also replaces the login text.
            if (!ahShown)
                page = 0;
            ahShown = true;
            // Any toolbar change, even back to Browse, leaves search mode and shows plain posts.
            ahSearch = false;
            AHTab(page);
        }
        GUI.Box(new Rect(455, 150, 305, 310), string.Empty);
        GUI.Label(new Rect(470, 395, 280, 60), ahmessage, "LightText");
        if (AHPage == 0 || AHPage == 3)
        {
            bool browse = AHPage == 0;
            List<string> posts = browse ? ahbrowselist : ahofferlist;
            int at = browse ? AHBrowsePage : AHHistoryPage;
            // Browse holds only the page the server returned, so it always draws from index 0. My
            // Posts holds every order and pages locally; AHHistoryPage 2, for example, shows
            // entries 16 to 23.
            int first = browse ? 0 : at * 8;
            for (int i = first; i < posts.Count && i < first + 8; i++)
            {
                // Post fields: 0 id, 1 price, 2 the item record, and 3 the sold state on the
                // player's own posts.
                string[] post = posts[i].Split('#');
                string[] item = post[2].Split(',');
                if (GUI.Button(new Rect(50, 150 + (i - first) * 32, 400, 30), item[0] + " - " + post[1] + " Gold" + (post.Length > 3 && post[3] == "1" ? " (Sold)" : string.Empty)))
                {
                    AudioSource.PlayClipAtPoint(storeSfx[3], GameObject.Find("Camera").transform.position);
                    AHItemID = post[0];
                    AHItemPrice = Convert.ToInt32(post[1]);
                    AHItemData = post[2];
                    AHItemName = item[0];
                    AHItemType = player.GetType(Convert.ToInt32(item[2]));
                    AHItemStats = StatText(item[6], "\n");
                }
            }
            // The middle button reloads the page shown.
            int to = -1;
            if (at > 0 && GUI.Button(new Rect(50, 410, 120, 50), "< Prev"))
                to = at - 1;
            if (GUI.Button(new Rect(175, 410, 150, 50), "Page " + (at + 1)))
                to = at;
            // Next appears on Browse when a full page of 8 came back, since more may follow. On My
            // Posts it appears when entries remain past this page.
            if ((browse ? posts.Count == 8 : posts.Count > first + 8) && GUI.Button(new Rect(330, 410, 120, 50), "Next >"))
                to = at + 1;
            if (to >= 0)
            {
                if (browse)
                    AHBrowsePage = to;
                else
                    AHHistoryPage = to;
                // AHTab fetches again and clears both selections.
                AHTab(AHPage);
            }
            if (AHItemID != null)
            {
                GUI.Label(new Rect(470, 155, 280, 30), AHItemName, "PlainText");
                GUI.Label(new Rect(470, 185, 280, 20), AHItemType, "LightText");
                GUI.Label(new Rect(470, 205, 280, 20), "Price: " + AHItemPrice.ToString("n0") + " Gold", "LightText");
                GUI.Label(new Rect(470, 225, 280, 110), AHItemStats, "LightText");
                if (GUI.Button(new Rect(470, 340, 275, 50), browse ? "Buy" : "Take Back"))
                {
                    // Copies are taken because the reply handler runs in a later frame. Clearing
                    // AHItemID hides the panel, so one post cannot be bought twice with two
                    // clicks.
                    string id = AHItemID, name = AHItemName;
                    int price = AHItemPrice;
                    AHItemID = null;
                    // The item arrives through AddItem, which drops it when the bag is full.
                    if (player.playerItems.Split('|').Length == 16)
                    {
                        AudioSource.PlayClipAtPoint(storeSfx[10], GameObject.Find("Camera").transform.position);
                        ahmessage = "Your bag is full!";
                    }
                    else if (browse && player.totalGold < price)
                    {
                        AudioSource.PlayClipAtPoint(storeSfx[11], GameObject.Find("Camera").transform.position);
                        ahmessage = "You do not have enough gold to buy " + name + ".";
                    }
                    else if (browse)
                    {
                        AHSend(APIMessage.MessageType.Buy, "Bought", rsp =>
                        {
                            // Gold and bag change only on the Bought reply. The post then leaves
                            // the local list by its "id#" prefix.
                            player.DeductGold(price);
                            player.AddItem(rsp.payload);
                            ahbrowselist.RemoveAll(p => p.StartsWith(id + "#"));
                            ahmessage = "You bought " + name + " for " + price.ToString("n0") + " Gold.";
                            AudioSource.PlayClipAtPoint(storeSfx[1], GameObject.Find("Camera").transform.position);
                        }, id);
                    }
                    else
                    {
                        AHSend(APIMessage.MessageType.RemovePost, "Removed", rsp =>
                        {
                            // The returned item comes from the reply payload, not from the local
                            // record.
                            player.AddItem(rsp.payload);
                            ahofferlist.RemoveAll(p => p.StartsWith(id + "#"));
                            ahmessage = name + " is back in your bag.";
                        }, id);
                    }
                }
            }
        }
        else if (AHPage == 1)
        {
            // Each filter row is 40 pixels high, so the scroll content grows with AHFilterTypes.
            filterscrollVector = GUI.BeginScrollView(new Rect(50, 150, 400, 310), filterscrollVector, new Rect(0, 0, 380, AHFilterTypes.Length * 40));
            for (int i = 0; i < AHFilterTypes.Length; i++)
            {
                AHFilterBools[i] = GUI.Toggle(new Rect(0, i * 40, 250, 38), AHFilterBools[i], AHFilterTypes[i]);
                // The minimum is kept as text; AHTab sends 0 for any value that does not parse.
                AHFilterVals[i] = GUI.TextField(new Rect(255, i * 40, 120, 38), AHFilterVals[i]);
            }
            GUI.EndScrollView();
            GUI.Label(new Rect(470, 155, 280, 150), "Tick the stats you are after and type the lowest value each must have, then search.", "LightText");
            if (GUI.Button(new Rect(470, 340, 275, 50), "Search"))
            {
                // Search opens Browse at page 0 with the ticked filters applied.
                ahSearch = true;
                AHBrowsePage = 0;
                AHTab(0);
            }
        }
        else if (AHPage == 2)
        {
            string[] bag = player.playerItems.Split('|');
            scrollVector = GUI.BeginScrollView(new Rect(50, 150, 400, 310), scrollVector, new Rect(0, 0, 380, bag.Length * 40));
            // The playerItems check skips the single empty record that an empty bag splits into.
            for (int i = 0; i < bag.Length && player.playerItems != string.Empty; i++)
            {
                string[] item = bag[i].Split(',');
                if (GUI.Button(new Rect(0, i * 40, 380, 38), item[0] + (item[4] == "1" ? " x" + item[5] : string.Empty)))
                {
                    AudioSource.PlayClipAtPoint(storeSfx[3], GameObject.Find("Camera").transform.position);
                    // AHPostSelItem is the bag index, and AHPostItemData is the record sent to the
                    // server.
                    AHPostSelItem = i;
                    AHPostItemData = bag[i];
                    AHPostItemName = item[0];
                    AHPostItemType = player.GetType(Convert.ToInt32(item[2]));
                    AHPostItemStats = StatText(item[6], "\n");
                }
            }
            GUI.EndScrollView();
            if (AHPostItemName != null)
            {
                GUI.Label(new Rect(470, 155, 280, 30), AHPostItemName, "PlainText");
                GUI.Label(new Rect(470, 185, 280, 20), AHPostItemType, "LightText");
                GUI.Label(new Rect(470, 205, 280, 80), AHPostItemStats, "LightText");
                GUI.Label(new Rect(470, 290, 60, 40), "Price:", "LightText");
                // The price is sent as typed. The server answers bad input with InvalidPrice,
                // which AHSend turns into a message.
                AHPostPrice = GUI.TextField(new Rect(530, 290, 215, 40), AHPostPrice);
                // AHPosting holds the button back until the reply, so the slot index stays valid.
                if (!AHPosting && GUI.Button(new Rect(470, 340, 275, 50), "Post"))
                {
                    AHPosting = true;
                    // The slot index and name are copied at send time because the reply runs
                    // later. The reply then removes that slot.
                    AHPostItemSlotID = AHPostSelItem;
                    string name = AHPostItemName;
                    AHSend(APIMessage.MessageType.Post, "Posted", rsp =>
                    {
                        // The item leaves the bag only after the server confirms Posted. The new
                        // post's id comes back as the payload.
                        player.RemoveItem(AHPostItemSlotID);
                        AHPostItemName = null;
                        AHPostItemID = rsp.payload;
                        ahmessage = name + " is now for sale.";
                        AudioSource.PlayClipAtPoint(storeSfx[1], GameObject.Find("Camera").transform.position);
                    }, AHPostPrice, AHPostItemData);
                }
            }
        }
        else
        {
            // Shows the last fetched AHBank, which is fetched when the page opens or on Refresh.
            GUI.Label(new Rect(70, 160, 360, 200), "Gold from your sold posts waits in the bank until you cash it out.\n\nBalance: " + AHBank.ToString("n0") + " Gold", "PlainText");
            if (GUI.Button(new Rect(470, 280, 275, 50), "Refresh"))
            {
                AHTab(4);
            }
            if (GUI.Button(new Rect(470, 340, 275, 50), "Cash Out"))
            {
                AHSend(APIMessage.MessageType.CashOut, "CashedOut", rsp =>
                {
                    // The payload is the amount paid out. AHBank is zeroed locally instead of
                    // being fetched again.
                    player.AddGold(Convert.ToInt32(rsp.payload));
                    AHBank = 0;
                    ahmessage = Convert.ToInt32(rsp.payload).ToString("n0") + " Gold has been added to your purse.";
                    AudioSource.PlayClipAtPoint(storeSfx[1], GameObject.Find("Camera").transform.position);
                });
            }
        }
    }

    // Shows a marketplace page with nothing selected and fetches what it lists: Browse the page
    // AHBrowsePage (with the ticked filters while ahSearch), My Posts the orders, Bank the balance.
    void AHTab(int page)
    {
        // Both the Browse/My Posts selection and the Sell selection are cleared, so a panel never
        // shows a record from another page.
        AHPage = page;
        AHItemID = null;
        AHPostItemName = null;
        if (page == 0)
        {
            // The first parameter is the page number. While searching, each ticked filter adds
            // "typeID:min"; a ticked filter whose box holds "ten" is sent with min 0.
            List<string> p = new List<string> { AHBrowsePage.ToString() };
            for (int i = 0; ahSearch && i < AHFilterTypes.Length; i++)
            {
                if (AHFilterBools[i])
                    p.Add(AHFilterTypeIDs[i] + ":" + (int.TryParse(AHFilterVals[i], out int min) ? min : 0));
            }
            // An empty payload gives an empty list, because empty entries are dropped.
            AHSend(ahSearch ? APIMessage.MessageType.Search : APIMessage.MessageType.GetPosts, "GotPosts", rsp => ahbrowselist = new List<string>(rsp.payload.Split('|', StringSplitOptions.RemoveEmptyEntries)), p.ToArray());
        }
        else if (page == 3)
        {
            AHSend(APIMessage.MessageType.FetchOrders, "GotOrders", rsp => ahofferlist = new List<string>(rsp.payload.Split('|', StringSplitOptions.RemoveEmptyEntries)));
        }
        else if (page == 4)
        {
            AHSend(APIMessage.MessageType.GetBalance, "GotBalance", rsp => AHBank = Convert.ToInt32(rsp.payload));
        }
    }

    // Sends one marketplace request. The reply arrives in a later frame: the expected code runs
    // done, the known failures and any other code (as the login form's default) set ahmessage.
    void AHSend(APIMessage.MessageType type, string code, Action<APIResponse> done, params string[] parameters)
    {
        // The old message is cleared at send, so a stale result does not sit beside a new request.
        ahmessage = string.Empty;
        StartCoroutine(new APIMessage(type, parameters).SendMessage(rsp =>
        {
            // AHPosting drops on every reply, success or not, so the Post button comes back after
            // a failure too.
            AHPosting = false;
            if (rsp.code == code)
            {
                // Each caller passes its own expected code: Bought, Removed, Posted, CashedOut,
                // GotPosts, GotOrders or GotBalance.
                done(rsp);
                // A confirmed change to the bag or purse is saved at once, as the login is, so the
                // save stays in step with the server.
                if (type is APIMessage.MessageType.Buy or APIMessage.MessageType.Post or APIMessage.MessageType.RemovePost or APIMessage.MessageType.CashOut)
                    destiny.SaveGame();
            }
            else if (rsp.code == "NotFound")
                ahmessage = "That post is no longer for sale.";
            else if (rsp.code == "OwnPost")
                ahmessage = "You cannot buy your own post!";
            else if (rsp.code == "InvalidPrice")
                ahmessage = "The price must be a whole number of gold above 0.";
            else if (rsp.code == "InvalidSession")
            {
                // The saved session is no longer known, so the login form comes back.
                destiny.sid = string.Empty;
                // Forcing AHPage 0 and ahShown false makes the first page drawn after logging in
                // again a freshly fetched Browse.
                AHPage = 0;
                ahShown = false;
                ahmessage = "Your session has expired, please login again.";
            }
            else
                ahmessage = "An unknown error has occured, please try again later. Error code: " + rsp.code;
        }));
    }
}

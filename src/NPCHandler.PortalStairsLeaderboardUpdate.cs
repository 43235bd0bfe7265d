/*
 * Draws the confirmation windows for the portal and the dungeon stairs, the achievements and
 * leaderboard window, and the login form the leaderboard shares, and runs the per-frame Update.
 * The window functions redraw on every GUI pass. A click either closes the window or saves the
 * game and loads a scene. Closing clears the window's active flag, resets hud.Menus, sets
 * Time.timeScale back to 1 and re-enables inter.canInteract. CurrentDungeonLevel is changed before
 * the save so the loaded scene gets the new floor. The leaderboard tab depends on destiny.sid,
 * which LoginForm fills from an APIMessage coroutine callback. Update clears stale storage
 * selections and handles enemy death, loot and attacks.
 */
using System;
using UnityEngine;


public partial class NPCHandler : MonoBehaviour
{
    /// <summary>
    /// The close control and "No" both dismiss the portal without travel. "Enter the Dungeon" saves
    /// and then loads scene 7.
    /// </summary>
    void PortalWin(int winID)
    {
        // hud.backPressed makes the device back key close the window the same way the exit button
        // does. It is cleared at the end so one press does not also close the next window drawn.
        if (hud.backPressed || GUI.Button(new Rect(770, 27, 32, 32), exitButton, "PlainText"))
        {
            hud.Menus = 0;
            UnPauseGame();
            portalActive = false;
            AudioSource.PlayClipAtPoint(storeSfx[2], GameObject.Find("Camera").transform.position);
            inter.canInteract = true;
            hud.backPressed = false;
        }
        GUI.Label(new Rect(70, 100, 660, 280), "You approach the dungeon portal, you feel its magical power prepare to teleport you to the dungeon\n\nAre you sure you want to return to the dungeon?", "PlainText");
        if (GUI.Button(new Rect(70, 410, 350, 64), "Enter the Dungeon"))
        {
            destiny.SaveGame();
            Application.LoadLevel(7);
            destiny.SaveGame();
            
        }
        if (GUI.Button(new Rect(540, 410, 200, 64), "No"))
        {
            hud.Menus = 0;
            UnPauseGame();
            portalActive = false;
            AudioSource.PlayClipAtPoint(storeSfx[2], GameObject.Find("Camera").transform.position);
            inter.canInteract = true;
        }
    }

    /// <summary>
    /// Like PortalWin, but the "Yes" path changes CurrentDungeonLevel and checks depth milestones
    /// before it loads scene 7.
    /// </summary>
    void DescendWin(int windowID)
    {
        if (hud.backPressed || GUI.Button(new Rect(770, 27, 32, 32), exitButton, "PlainText"))
        {

            hud.Menus = 0;
            UnPauseGame();
            decendActive = false;
            AudioSource.PlayClipAtPoint(storeSfx[2], GameObject.Find("Camera").transform.position);
            inter.canInteract = true;
            hud.backPressed = false;
        }
        // In a demo build, at CurrentDungeonLevel 10 or deeper, the stairs show a purchase prompt
        // in place of the descend choice. The store link depends on the runtime platform, and
        // other platforms open nothing.
        if (Destiny.isDemo && player.CurrentDungeonLevel >= 10)
        {
            GUI.Label(new Rect(100, 110, 600, 40),
                      "As you approach the staircase leading down to the next floor of the dungeon, a magical barrier appears preventing you from venturing further in the dungeon!\n\nIn order to descend past level 5 in the dungeon, you must purchase the full version of Daggervale!",
                      "PlainText");
            if (GUI.Button(new Rect(70, 410, 350, 64), "Buy Full Version"))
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
                    Application.OpenURL("ms-windows-store:PDP?PFN=WellaTec.Daggervale_PUBLISHER_ID");
                }
                else if (Application.platform == RuntimePlatform.WP8Player)
                {
                    Application.OpenURL("http://windowsphone.com/s?appId=00000000-0000-0000-0000-000000000000");
                }
            }
            // This path clears the same state as the exit control but plays no sound and leaves
            // hud.backPressed untouched.
            if (GUI.Button(new Rect(540, 410, 200, 64), "Maybe Later."))
            {
                decendActive = false;
                UnPauseGame();
                inter.canInteract = true;
                hud.Menus = 0;
            }
        }
        else
        {
            GUI.Label(new Rect(100, 110, 600, 40),
                      "As you approach the staircase leading down to the next floor of the dungeon, you hear a faint whisper warning you of the dangers ahead\n\nAre you sure you want to descend to the next level of the dungeon?",
                      "PlainText");
            if (GUI.Button(new Rect(50, 410, 300, 64), "Yes"))
            {
                // The floor is incremented first, and furthestLevel is raised only when the new
                // floor is deeper, so going back up never lowers the record. For example, floor 4
                // with a record of 9 becomes floor 5, and the record stays 9.
                player.CurrentDungeonLevel++;
                if (player.furthestLevel < player.CurrentDungeonLevel)
                {
                    player.furthestLevel = player.CurrentDungeonLevel;
                }
                // Milestones are exact matches on furthestLevel after the raise: 10, 20, up to 100
                // toggle achievements 8 to 17, and 200 toggles 18. For example, a first descent
                // from 29 to 30 sets the record to 30 and toggles 10. The check reads the record,
                // not the new floor, so any descent while the record sits on a milestone calls
                // ToggleAchievement again.
                if (player.furthestLevel == 10)
                {
                    player.ToggleAchievement(8, true);
                }
                if (player.furthestLevel == 20)
                {
                    player.ToggleAchievement(9, true);
                }
                if (player.furthestLevel == 30)
                {
                    player.ToggleAchievement(10, true);
                }
                if (player.furthestLevel == 40)
                {
                    player.ToggleAchievement(11, true);
                }
                if (player.furthestLevel == 50)
                {
                    player.ToggleAchievement(12, true);
                }
                if (player.furthestLevel == 60)
                {
                    player.ToggleAchievement(13, true);
                }
                if (player.furthestLevel == 70)
                {
                    player.ToggleAchievement(14, true);
                }
                if (player.furthestLevel == 80)
                {
                    player.ToggleAchievement(15, true);
                }
                if (player.furthestLevel == 90)
                {
                    player.ToggleAchievement(16, true);
                }
                if (player.furthestLevel == 100)
                {
                    player.ToggleAchievement(17, true);
                }
                if (player.furthestLevel == 200)
                {
                    player.ToggleAchievement(18, true);
                }
                // Saving after the level and record changes stores the new floor before scene 7 is
                // loaded.
                destiny.SaveGame();
                Application.LoadLevel(7);
            }
            if (GUI.Button(new Rect(350, 410, 300, 64), "No"))
            {
                decendActive = false;
                UnPauseGame();
                inter.canInteract = true;
                hud.Menus = 0;
            }
        }
    }

    void AscendWin(int windowID)
    {
        if (hud.backPressed || GUI.Button(new Rect(770, 27, 32, 32), exitButton, "PlainText"))
        {

            hud.Menus = 0;
            UnPauseGame();
            ascendActive = false;
            AudioSource.PlayClipAtPoint(storeSfx[2], GameObject.Find("Camera").transform.position);
            inter.canInteract = true;
            hud.backPressed = false;
        }

        GUI.Label(new Rect(100, 110, 600, 40),
                  "Are you sure you wish to ascend the staircase and travel upwards in the dungeon?",
                  "PlainText");

        if (GUI.Button(new Rect(50, 410, 300, 64), "Yes"))
        {
            // At floor 1 the level is not decremented and scene 9 loads instead. From any other
            // floor the level steps down, for example 6 to 5, and scene 7 loads.
            if (player.CurrentDungeonLevel == 1)
            {
                destiny.SaveGame();
                Application.LoadLevel(9);
            }
            else
            {
                player.CurrentDungeonLevel--;
                destiny.SaveGame();
                Application.LoadLevel(7);
            }
        }
        if (GUI.Button(new Rect(350, 410, 300, 64), "No"))
        {
            ascendActive = false;
            UnPauseGame();
            inter.canInteract = true;
            hud.Menus = 0;
        }
    }

    void JuliWin(int windowID)
    {
        if (hud.backPressed || GUI.Button(new Rect(770, 27, 32, 32), exitButton, "PlainText"))
        {

            hud.Menus = 0;
            UnPauseGame();
            JuliannaActive = false;
            AudioSource.PlayClipAtPoint(storeSfx[2], GameObject.Find("Camera").transform.position);
            inter.canInteract = true;
            hud.backPressed = false;
        }

        // achievementPage keeps the chosen tab between passes. The second button is in an else-if,
        // so it is skipped in a pass where the first was clicked.
        if (GUI.Button(new Rect(200, 100, 200, 50), "Achievements"))
        {
            achievementPage = 0;
        }

        else if (GUI.Button(new Rect(410, 100, 200, 50), "Leaderboard"))
        {
            achievementPage = 1;
        }

        if (achievementPage == 0)
        {
            GUI.Box(new Rect(455, 145, 305, 315), string.Empty);

            // The content height is 50 per entry plus 10, so 20 achievements give 1010 units
            // inside the 315-high view. Button i sits at y = 50·i.
            achievementVector = GUI.BeginScrollView(new Rect(50, 145, 395, 315), achievementVector,
                                                    new Rect(0, 0, 375, (player.achievementIDs.Length * 50) + 10));
            for (int i = 0; i <= player.achievementIDs.Length - 1; i++)
            {
                if (GUI.Button(new Rect(5, 50 * i, 370, 50), player.achievementIDs[i]))
                {
                    selectedAchievement = i;
                }
            }
            GUI.EndScrollView();
            // selectedAchievement indexes achievementIDs, achievementDescs and achievementUnlocked
            // alike. The three arrays must stay parallel and at least as long as the IDs list.
            GUI.Label(new Rect(470, 155, 300, 50), player.achievementIDs[selectedAchievement], "PlainText");
            GUI.Label(new Rect(470, 200, 300, 100), player.achievementDescs[selectedAchievement], "LightText");
            if (player.achievementUnlocked[selectedAchievement])
            {
                GUI.Label(new Rect(470, 300, 300, 50), "Status: UNLOCKED", "LightText");
            }
            else
            {
                GUI.Label(new Rect(470, 300, 300, 50), "Status: LOCKED", "LightText");
            }
        }
        else if (achievementPage == 1)
        {
            // Demo builds get a purchase prompt in place of the leaderboard, with the same
            // platform-dependent store links as the stairs gate.
            if (Destiny.isDemo)
            {
                GUI.Label(new Rect(100, 160, 600, 40),
                  "In order to submit your scores, and view the scores of other players, you must first purchase the full version of Daggervale\n\nWould you like to do this now?",
                  "PlainText");
                if (GUI.Button(new Rect(70, 410, 350, 64), "Buy Full Version"))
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
                        Application.OpenURL("ms-windows-store:PDP?PFN=WellaTec.Daggervale_PUBLISHER_ID");
                    }
                    else if (Application.platform == RuntimePlatform.WP8Player)
                    {
                        Application.OpenURL("http://windowsphone.com/s?appId=00000000-0000-0000-0000-000000000000");
                    }
                }
                if (GUI.Button(new Rect(540, 410, 200, 64), "Maybe Later."))
                {
                    JuliannaActive = false;
                    UnPauseGame();
                    inter.canInteract = true;
                    hud.Menus = 0;
                }
            }
            else
            {
                // An empty session id means no login, so the login form is drawn in place of the
                // board. When LoginForm's callback sets destiny.sid, the next pass shows the
                // board.
                if (destiny.sid == string.Empty)
                {
                    LoginForm();
                }
                else
                {
                    GUI.Box(new Rect(455, 145, 305, 315), string.Empty);
                    // While leaderboardList is empty, no list is drawn, but a previously chosen
                    // entry's details still show.
                    if (leaderboardList.Count != 0)
                    {
                        leaderboardVector = GUI.BeginScrollView(new Rect(50, 145, 395, 315), leaderboardVector,
                                                            new Rect(0, 0, 375, (leaderboardList.Count * 50) + 10));
                        for (int i = 0; i <= leaderboardList.Count - 1; i++)
                        {
                            // Each entry is one comma-separated record, split again on every pass.
                            // Field 0 is the name, 1 kills, 2 deaths, 3 gold earned, 4 experience,
                            // 5 player level, 6 traps, 7 furthest level, 8 quests, 9 gold spent,
                            // 10 items sold. A record with fewer than 11 fields, a non-integer in
                            // fields 1 to 10, or a comma inside the name breaks the parse when
                            // clicked.
                            var row = leaderboardList[i].Split(',');
                            if (GUI.Button(new Rect(5, 50 * i, 370, 50), row[0]))
                            {
                                lbDeaths = Convert.ToInt32(row[2]);
                                lbExp = Convert.ToInt32(row[4]);
                                lbFurthestLevel = Convert.ToInt32(row[7]);
                                lbGoldEarned = Convert.ToInt32(row[3]);
                                lbGoldSpent = Convert.ToInt32(row[9]);
                                lbKills = Convert.ToInt32(row[1]);
                                lbName = row[0];
                                lbPlayerLevel = Convert.ToInt32(row[5]);
                                lbQuestsFinished = Convert.ToInt32(row[8]);
                                lbTraps = Convert.ToInt32(row[6]);
                                lbItemsSold = Convert.ToInt32(row[10]);
                            }
                        }
                        GUI.EndScrollView();
                    }
                    // lbName also serves as the "entry chosen" flag. ToString("n0") adds group
                    // separators, so 1234567 shows as 1,234,567 in an English culture.
                    if (lbName != string.Empty)
                    {
                        GUI.Label(new Rect(470, 155, 200, 40), lbName, "PlainText");
                        GUI.Label(new Rect(470, 190, 400, 20), "Level " + lbPlayerLevel + " | Experience: " + lbExp.ToString("n0"), "LightText");
                        GUI.Label(new Rect(470, 230, 200, 20), "Kills: " + lbKills.ToString("n0"), "LightText");
                        GUI.Label(new Rect(470, 250, 200, 20), "Deaths: " + lbDeaths.ToString("n0"), "LightText");
                        GUI.Label(new Rect(470, 270, 200, 20), "Gold Earned: " + lbGoldEarned.ToString("n0"), "LightText");
                        GUI.Label(new Rect(470, 290, 200, 20), "Gold Spent: " + lbGoldSpent.ToString("n0"), "LightText");
                        GUI.Label(new Rect(470, 310, 200, 20), "Traps Sprung: " + lbTraps.ToString("n0"), "LightText");
                        GUI.Label(new Rect(470, 330, 200, 20), "Quests Completed: " + lbQuestsFinished.ToString("n0"), "LightText");
                        GUI.Label(new Rect(470, 350, 200, 20), "Furthest Dungeon Level: " + lbFurthestLevel.ToString("n0"), "LightText");
                        GUI.Label(new Rect(470, 370, 200, 20), "Items Sold: " + lbItemsSold.ToString("n0"), "LightText");
                    }
                }
            }
        }
    }

    // The login / create-account form that JuliWin's leaderboard and the AuctionHouse show
    // while destiny.sid is empty.
    void LoginForm()
    {
        // AHPage selects the login page (0) or the account-creation page (1). ahmessage is status
        // text shared by both pages, and server replies overwrite it.
        if (AHPage == 0)
        {
            GUI.Label(new Rect(220, 155, 400, 50), "Welcome to the Daggervale Leaderboards!", "PlainText");
            GUI.Label(new Rect(270, 210, 70, 40), "E-Mail:", "LightText");
            ahusername = GUI.TextField(new Rect(330, 210, 250, 40), ahusername);
            GUI.Label(new Rect(250, 250, 70, 30), "Password:", "LightText");
            ahpassword = GUI.PasswordField(new Rect(330, 250, 250, 40), ahpassword, '*');
            if (GUI.Button(new Rect(450, 300, 130, 50), "Login"))
            {
                var msg = new APIMessage(APIMessage.MessageType.Login, new[] { ahusername, ahpassword });
                // The request runs as a coroutine, so this callback fires in a later frame. On
                // LoginSuccess, message[0] is parsed as the user id and message[1] is stored as
                // the session id, then saved so the login persists. Any other code is shown in
                // ahmessage.
                StartCoroutine(msg.SendMessage((rsp) => {
                    switch (rsp.code)
                    {
                        case "InvalidLogin":
                            ahmessage = "Failed to authorize the details provided, please try again! If problem persists, please contact mobile@wellatec.com";
                            break;
                        case "LoginSuccess":
                            destiny.uid = Convert.ToInt32(rsp.message[0]);
                            destiny.sid = rsp.message[1];
                            destiny.SaveGame();
                            break;
                        default:
                            ahmessage = "An unknown error has occured, please contact mobile@wellatec.com stating error code: " + rsp.code;
                            break;
                    }
                }));
            }
            // Switching pages changes only the form; the typed login details stay in ahusername
            // and ahpassword.
            if (GUI.Button(new Rect(250, 300, 200, 50), "Create Account"))
            {
                AHPage = 1;
                ahmessage = "To create a Daggervale account, simply fill out the form below and press submit!";
            }
            GUI.Label(new Rect(200, 360, 480, 40),
              ahmessage,
              "LightText");
        }
        else if (AHPage == 1)
        {
            GUI.Label(new Rect(270, 155, 400, 50), "Daggervale Account Creation", "PlainText");
            GUI.Label(new Rect(265, 210, 70, 40), "E-Mail:", "LightText");
            ahnewusername = GUI.TextField(new Rect(330, 210, 250, 40), ahnewusername);
            GUI.Label(new Rect(220, 250, 100, 40), "Repeat E-Mail:", "LightText");
            ahnewusernamecheck = GUI.TextField(new Rect(330, 250, 250, 40), ahnewusernamecheck);
            GUI.Label(new Rect(245, 290, 70, 40), "Password:", "LightText");
            ahnewpassword = GUI.PasswordField(new Rect(330, 290, 250, 40), ahnewpassword, '*');
            if (GUI.Button(new Rect(450, 340, 130, 50), "Submit"))
            {
                // Only the two emails are compared. On a mismatch the message is set and the
                // method returns before any request is sent, ending this pass of the form.
                if (ahnewusername != ahnewusernamecheck)
                {
                    ahmessage = "Your emails do not match, please re-enter them and try again.";
                    return;
                }
                var msg = new APIMessage(APIMessage.MessageType.CreateAccount, new[] { ahnewusername, ahnewpassword });
                // Creating an account does not log in; after AccountCreated the player still has
                // to go back and log in.
                StartCoroutine(msg.SendMessage((rsp) =>
                {
                    switch (rsp.code)
                    {
                        case "AccountCreated":
                            ahmessage = "Your account has been successfully created, you may login now!";
                            break;
                        case "AccountExists":
                            ahmessage = "An account with the email already exists. Please try and use another email";
                            break;
                        default:
                            ahmessage = "An unknown error has occured, please contact mobile@wellatec.com stating error code: " + rsp.code;
                            break;
                    }
                }));
            }
            if (GUI.Button(new Rect(230, 340, 200, 50), "Back to Login"))
            {
                this.AHPage = 0;
                this.ahmessage =
                    "In order to use the Daggervale Marketplace and Leaderboards, you need to login - Need an account? It's easy, free, and only takes a few seconds to sign up!";
            }
            GUI.Label(new Rect(200, 400, 420, 40),
              ahmessage,
              "LightText");
        }
    }

    /// <summary>
    /// A timeScale of 0 makes Time.deltaTime 0, so time-scaled code stops while paused, including
    /// Notification's timers and the enemy attack countdown in Update.
    /// </summary>
    private void PauseGame()
    {
        Time.timeScale = 0;
    }

    private void UnPauseGame()
    {
        Time.timeScale = 1;
    }

    void Update()
    {
        // A page or chest change clears itemName so a selection from the old storage page or
        // chest is not carried over.
        if (StoragePage != StoragePageOld || StorageSelected != StorageSelectedOld)
        {
            itemName = string.Empty;
            StoragePageOld = StoragePage;
            StorageSelectedOld = StorageSelected;
        }

        // A living enemy dies at 0 health: XP and the kill go to the player and it drops loot as
        // a chest does (one in five an item, else gold). In the dungeon and the secret chamber it
        // attacks the living player in reach (3 units; 10 for the archers and fire mages, mobID 0
        // and 2, whom Combat shoots for) at most once every 2 seconds.
        if (CompareTag("ENEMY") && alive)
        {
            // alive is cleared before Destroy, which takes effect only at the end of the frame, so
            // the XP, the kill and the drop are granted once.
            if (Health <= 0)
            {
                alive = false;
                player.AddXP(XPAmt);
                player.mobsKilled++;
                DropHandler dh = GameObject.Find("DropHandler").GetComponent<DropHandler>();
                // Random.Range(0, 5) returns 0 to 4, so an item drops one time in five. Otherwise
                // gold is a float in [1, 10] times the floor, truncated; for example, 4.7 on floor
                // 3 gives 14.
                if (UnityEngine.Random.Range(0, 5) == 1)
                    dh.DropItem(transform.position);
                else
                    dh.DropGold((int)(UnityEngine.Random.Range(1f, 10f) * player.CurrentDungeonLevel), transform.position);
                Destroy(gameObject);
            }
            else if ((Application.loadedLevel == 5 || Application.loadedLevel == 14) && !player.isDead && (atkTimer -= Time.deltaTime) <= 0)
            {
                // The timer decrement is the last operand of the condition, so it runs down only
                // in scenes 5 and 14 while the player is alive. Out of range it keeps falling
                // below zero, so a mob strikes as soon as the player comes within reach and then
                // waits 2 seconds.
                Transform target = GameObject.FindGameObjectWithTag("Player").transform;
                // A mobID 0 mob named "Secret Boss" uses the 3-unit reach, not 10.
                if (Vector3.Distance(transform.position, target.position) <= ((mobID == 0 && name != "Secret Boss") || mobID == 2 ? 10f : 3f))
                {
                    atkTimer = 2f;
                    // Looking at a point at the mob's own height keeps the turn about the vertical
                    // axis only.
                    transform.LookAt(new Vector3(target.position.x, transform.position.y, target.position.z));
                    GameObject.Find("Combat").GetComponent<Combat>().Attack(transform, target);
                }
            }
        }
    }
}

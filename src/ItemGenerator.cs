/*
 * Builds a random piece of equipment as one comma-separated text record that the player can take
 * as loot. GenerateItem scales power, bonuses and gold value by the character's level in scene 4,
 * or by the current dungeon level in any other scene. It then rolls whether the item is legendary,
 * rare or named, and branches on itemType to pick a slot and a base name. Each generated record
 * ends with 0, 1 or 2 for plain, named or rare, and it carries a stat list of id:amount pairs
 * separated by semicolons. An itemType outside 0 to 7 yields string.Empty.
 */
using UnityEngine;

public class ItemGenerator : MonoBehaviour
{
	
	/// <summary>
	/// The player is looked up again at the start of each call, so the level used is always the
	/// current one.
	/// </summary>
	Player p;
	
	/// <summary>
	/// Owner prefixes for named items, picked uniformly. Each entry already includes its possessive
	/// ending.
	/// </summary>
	string[] itemNames = new string[] {"Todd's","Wren's","Fisher's","Jamal's", "Ismail's", "Ayah's", "Summer's", "Maysoon's", "Issam's", "Tyler's", "Damian's", "Callum's", "Luke's", "Viola's", "Chase's", "Ean's", "Llewellyn's", "Abagail's", "Sophie's", "Colten's", "Kristin's", "Eclispe's", "Marcel's", "Jessica's", "Aaron's", "Calanon's", "Adam's", "Adan's", "Adanion's", "Durion's", "Adrian's", "Adrien's", "Glandur's", "Alexander's", "Beriadan's", "Allen's", "Almog's", "Daugion's", "Suiadan's", "Alyan's", "Gondien's", "Rimedur's", "Arandur's", "Thalion's", "Morcion's", "Maidhion's", "Landion's", "Megildur's", "Rudhon's", "Veryan's", "Arthion's", "Istuion's", "Nedhudir's", "Rissien's", "Rainion's", "Meldiron's", "Saeldur's", "Sadron's", "Maeron's", "Locien's", "Mioneil's", "Toki's", "Aragorn's", "Razeen's", "Quazar's", "Akiko's", "Eldon's", "Orpheus'", "Lael's", "Lakin's", "Phesha's", "Raim's", "Ozorg's", "Berudrak's", "Koras'", "Thargkhi's", "Omphus'", "Drarend's", "Tagrarg's", "Toeroth's", "Rithtrax's", "Moranli's", "Malphim's", "Rethkon's", "Tian's", "Ilphan's", "Saimil's", "Ranku's", "Cellrax's", "Sacaror's", "Thadpol's", "Zaranor's"};
	/// <summary>
	/// Kept in step with bonusIDs by index. One random index gives both a bonus's display word and
	/// its stat id, so the two arrays must keep the same order and the same length (15 each).
	/// </summary>
	string[] itemBonuses = new string[] {"Strength","Magic","Dexterity","Vitality","Fire","Shock","Earth","Water","Bartering","Learning","Archery","Luck","Striking","Arcane","Blocking"};
    /// <summary>
    /// A prefix used only for rare items. Rare names carry no owner and no bonus word.
    /// </summary>
    string[] rareTypes = new string[] { "Unyeilding", "Enchanted", "Mystical", "Forgotten", "Powerful", "Holy", "Dark", "Balanced" };
	string[] bonusIDs = new string[] {"2","3","4","5","10","11","12","13","14","15","16","17","18","19","20"};
	/// <summary>
	/// Fixed records that are returned whole on a legendary roll, skipping every slot branch below.
	/// </summary>
	string[] legendItems = new string[] { "Programmer Shoulders,120,11,65535,0,1,1:128;15:64;4:64;17:64,3" };
 
	/// <summary>
	/// GenerateItem overwrites this at the start of every call, so the default never scales an
	/// item.
	/// </summary>
	int playerLvl = 100;
	/** Generates an item in the form of a string that can be parsed by player to item
	 * itemType value determines type of item to be generated
	 * 
	 * The return type is a sting with information which can be passed as a loot item to the player
	 */
	public string GenerateItem(int itemType){
		// The object is found by name on each call rather than cached.
		p = GameObject.Find( "PlayerScript" ).GetComponent<Player>();
		// Scene 4 scales by the character's level, and every other scene by the dungeon floor, so
		// power, bonuses and value all grow with whichever number applies.
		if (Application.loadedLevel == 4)
        {
            playerLvl = p.playerLevel;
        }
        else
        {
            playerLvl = p.CurrentDungeonLevel;
        }
        // Randomly generate whether item will be named or not
		bool isNamed = Random.Range(0,2) == 1;
        // Randomly generate whether item will be rare or not
		bool isRare = Random.Range(0, 10) == 1;
        // Randomly generate whether item will be legend or not
        bool isLegend = Random.Range(0, 1000) == 1;
        // Outside scene 4, the named and rare odds drop from 1 in 2 and 1 in 10 to 1 in 4 and 1 in
        // 20. The legendary odds stay at 1 in 1000. Unity's integer Random.Range excludes its
        // upper bound, which gives these fractions.
        if (Application.loadedLevel != 4)
        {
            // be a bit harder in eh dungeon
            isNamed = Random.Range(0, 4) == 1;
            isRare = Random.Range(0, 20) == 1;
        }
        // Select a name
        string newItemName = itemNames[Random.Range(0, itemNames.Length)];
        // Drawn for every item, but used only in rare names. Base power on the next line is 5 to
        // 10 times the level, truncated, so level 10 gives 50 to 100.
        string rareType = rareTypes[Random.Range(0, rareTypes.Length)];
        // Generate item power
        string newItemBasePower = ((int)(Random.Range(5f, 10f) * playerLvl)).ToString();
        // Status to change

        int bonus1 = Random.Range(0, itemBonuses.Length);
        // The second bonus index is redrawn until it differs from the first. With 15 bonuses, each
        // redraw repeats the first only 1 time in 15, but the loop could never end if the arrays
        // held fewer than two entries.
        int bonus2 = Random.Range(0, itemBonuses.Length);
        // stops it having the same bonus twice
        while (bonus1 == bonus2)
        {
            bonus2 = Random.Range(0, itemBonuses.Length);
        }

        // Only the first bonus names a named item. The second bonus appears only in rare records.
        string bonus = itemBonuses[bonus1];
        string bonusID1 = bonusIDs[bonus1];

        string bonusID2 = bonusIDs[bonus2];

        // Bonus amount
        string bonusAmountone = ((int)(Random.Range(1f, 3f) * playerLvl)).ToString();
        // Each bonus amount is 1 to 3 times the level, truncated to an integer, so level 10 gives
        // 10 to 30. The two amounts are rolled independently.
        string bonusAmounttwo = ((int)(Random.Range(1f, 3f) * playerLvl)).ToString();
        // Gold worth, kept as text like the other numbers. Later steps parse it back with Convert
        // before rescaling it.
        string value;
        if (isNamed == false)
        {
            // A plain item is worth its power times a factor from 1 to 5. For example, power 73
            // with a factor of 2 gives 146.
            value = ((int)(System.Convert.ToSingle(newItemBasePower) * Random.Range(1f, 5f))).ToString();
        }
        else
        {
            // A named item multiplies both terms by the level again. At level 10, with power 73
            // and factor 2, plus bonus 20 and factor 12: 73×2×10 + 20×12×10 = 1460 + 2400 = 3860.
            value = ((int)((System.Convert.ToSingle(newItemBasePower) * Random.Range(1f, 5f) * playerLvl) + (System.Convert.ToSingle(bonusAmountone) * Random.Range(10f, 15f) * playerLvl))).ToString();
        }
        // Give more loot in aresnas, else not as much
        if (Application.loadedLevel == 4)
        {
            // Triple val
            value = (System.Convert.ToInt32(value) * 3).ToString();
        }

        // The legendary roll is checked only after value is set, and it returns a fixed record, so
        // a legendary item's value and stats do not depend on level.
        if (isLegend == true)
        {
            return legendItems[Random.Range(0, legendItems.Length)];
        }
        if (isRare == true)
        {
            // The rare value is recomputed from scratch with fresh factors and then doubled. It
            // replaces both the named value and the scene-4 tripling. The same inputs as the 3860
            // example would give 7720.
            value = ((int)(((System.Convert.ToSingle(newItemBasePower) * Random.Range(1f, 5f) * playerLvl) + (System.Convert.ToSingle(bonusAmountone) * Random.Range(10f, 15f) * playerLvl)) * 2)).ToString();
        }
		// From here, each itemType picks a slot. Rare wins over named when both rolls succeed,
		// because isRare is tested first in every branch.
		if(itemType==0)
		{
            // Determines whther the item will be a platbodyd or padded shirt
			int gType=Random.Range(0,2);
            // gType 1 gives plate and 0 gives cloth, each with an even chance.
            if (gType == 1)
            {
                if (isRare == true)
                {
                    // The record's fields are: name; a second field from an integer range whose
                    // upper bound is excluded, here 107 to 111; the slot number 0; the value; two
                    // fixed fields; and the stat list. The stat list opens with 1:power and is
                    // followed by both bonus pairs. The record ends with 2.
                    return rareType + " Platebody,"+Random.Range(107,112).ToString()+",0," + value+",0,1,1:"+newItemBasePower+";"+bonusID1+":"+bonusAmountone+";"+bonusID2+":"+bonusAmounttwo+",2";
                }
                else if (isNamed == true)
                {
                    // A named record lists only the first bonus pair and ends with 1.
                    return newItemName + " Platebody of " + bonus+","+Random.Range(107,112).ToString()+",0," + value+",0,1,1:"+newItemBasePower+";"+bonusID1+":"+bonusAmountone+",1";
                }
                else
                {
                    // A plain record carries only the power entry in its stat list and ends with
                    // 0.
                    return "Steel Platebody,"+Random.Range(107,112).ToString()+",0," + value + ",0,1,1:" + newItemBasePower+",0";
                }
            }
            else
            {
                if (isRare == true)
                {
                    return rareType + " Shirt," + Random.Range(89, 106).ToString() + ",0," + value + ",0,1,1:" + newItemBasePower + ";" + bonusID1 + ":" + bonusAmountone + ";" + bonusID2 + ":" + bonusAmounttwo + ",2";
                }
                else if (isNamed == true)
                {
                    return newItemName + " Shirt of " + bonus + "," + Random.Range(89, 106).ToString() + ",0," + value + ",0,1,1:" + newItemBasePower + ";" + bonusID1 + ":" + bonusAmountone + ",1";
                }
                else
                {
                    // The cloth shirt uses the same layout, drawing its second field from 89 to
                    // 105.
                    return "Padded Shirt," + Random.Range(89, 106).ToString() + ",0," + value + ",0,1,1:" + newItemBasePower+",0";
                }
            }
		}
        if (itemType == 1)
        {
            // Determines if it's a Helm, it doesn't have to be a helm my bad
            // It actually ends up being a helm, hat, or helmet
            int gType = Random.Range(0, 3);
            if (gType == 1)
            {
                if (isRare == true)
                {
                    return rareType + " Full Helm,57,1," + value + ",0,1,1:" + newItemBasePower + ";" + bonusID1 + ":" + bonusAmountone + ";" + bonusID2 + ":" + bonusAmounttwo + ",2";
                }
                else if (isNamed == true)
                {
                    return newItemName + " Helm of " + bonus + ",57,1," + value + ",0,1,1:" + newItemBasePower + ";" + bonusID1 + ":" + bonusAmountone + ",1";
                }
                else
                {
                    return "Full Helm,57,1," + value + ",0,1,1:" + newItemBasePower+",0";
                }
            }
            else if (gType == 2)
            {
                if (isRare == true)
                {
                    return rareType + " Medium Helm,56,1," + value + ",0,1,1:" + newItemBasePower + ";" + bonusID1 + ":" + bonusAmountone + ";" + bonusID2 + ":" + bonusAmounttwo + ",2";
                }
                else if (isNamed == true)
                {
                    return newItemName + " Cap of " + bonus + ",56,1," + value + ",0,1,1:" + newItemBasePower + ";" + bonusID1 + ":" + bonusAmountone + ",1";
                }
                else
                {
                    return "Medium Helm,56,1," + value + ",0,1,1:" + newItemBasePower+",0";
                }
            }
            else
            {
                if(isRare == true){
                    // Random.Range(52, 54) gives only 52 or 53.
                    return rareType + " Hat," + Random.Range(52, 54).ToString() + ",1," + value + ",0,1,1:" + newItemBasePower + ";" + bonusID1 + ":" + bonusAmountone + ";" + bonusID2 + ":" + bonusAmounttwo + ",2";
                }else if(isNamed == true){
                    return newItemName + " Hat of " + bonus + "," + Random.Range(52, 54).ToString() + ",1," + value + ",0,1,1:" + newItemBasePower + ";" + bonusID1 + ":" + bonusAmountone + ",1";
                }else{
                    return "Hat," + Random.Range(52, 54).ToString() + ",1," + value + ",0,1,1:" + newItemBasePower+",0";
                }
            }
	    }
	    // Footwear follows the same plain, named and rare pattern with slot number 2.
	    if(itemType==2)
	    {
            // Generates boots or shoes
	        int gType=Random.Range(0,2);
	        if(gType==1)
           	{
                if (isRare == true)
                {
                    // Plateboots draw their second field from 21 to 25. The other branch draws
                    // from 3 to 19.
                    return rareType + " Plateboots," + Random.Range(21, 26).ToString() + ",2," + value + ",0,1,1:" + newItemBasePower + ";" + bonusID1 + ":" + bonusAmountone + ";" + bonusID2 + ":" + bonusAmounttwo + ",2";
                }
                else if (isNamed == true)
                {
                    return newItemName + " Plateboots of " + bonus + "," + Random.Range(21, 26).ToString() + ",2," + value + ",0,1,1:" + newItemBasePower + ";" + bonusID1 + ":" + bonusAmountone + ",1";
                }
                else
                {
                    return "Steel Plateboots," + Random.Range(21, 26).ToString() + ",2," + value + ",0,1,1:" + newItemBasePower+",0";
                }
            }
            else
            {
                if(isRare == true){
                    return rareType + " Boots," + Random.Range(3, 20).ToString() + ",2," + value + ",0,1,1:" + newItemBasePower + ";" + bonusID1 + ":" + bonusAmountone + ";" + bonusID2 + ":" + bonusAmounttwo + ",2";
                }else if(isNamed == true){
                    return newItemName + " Boots of " + bonus + "," + Random.Range(3, 20).ToString() + ",2," + value + ",0,1,1:" + newItemBasePower + ";" + bonusID1 + ":" + bonusAmountone + ",1";
                }else{
                    return "Leather Shoes," + Random.Range(3, 20).ToString() + ",2," + value + ",0,1,1:" + newItemBasePower+",0";
                }
            }
        }
        // Hand armour uses slot number 3. Gauntlets draw from 45 to 49, and gloves from 30 to 43.
        if (itemType == 3)
        {
            // Generates gloves or gauntlets
            int gType = Random.Range(0, 2);
            if (gType == 1)
            {
                if (isRare == true)
                {
                    return rareType + " Gauntlets," + Random.Range(45, 50).ToString() + ",3," + value + ",0,1,1:" + newItemBasePower + ";" + bonusID1 + ":" + bonusAmountone + ";" + bonusID2 + ":" + bonusAmounttwo + ",2";
                }
                else if (isNamed == true)
                {
                    return newItemName + " Gauntlets of " + bonus + "," + Random.Range(45, 50).ToString() + ",3," + value + ",0,1,1:" + newItemBasePower + ";" + bonusID1 + ":" + bonusAmountone + ",1";
                }
                else
                {
                    return "Steel Gauntlets," + Random.Range(45, 50).ToString() + ",3," + value + ",0,1,1:" + newItemBasePower+",0";
                }
            }
            else
            {
                if (isRare == true)
                {
                    return rareType + " Gloves," + Random.Range(30, 44).ToString() + ",3," + value + ",0,1,1:" + newItemBasePower + ";" + bonusID1 + ":" + bonusAmountone + ";" + bonusID2 + ":" + bonusAmounttwo + ",2";
                }
                else if (isNamed == true)
                {
                    return newItemName + " Gloves of " + bonus + "," + Random.Range(30, 44).ToString() + ",3," + value + ",0,1,1:" + newItemBasePower + ";" + bonusID1 + ":" + bonusAmountone + ",1";
                }
                else
                {
                    return "Gloves," + Random.Range(30, 44).ToString() + ",3," + value + ",0,1,1:" + newItemBasePower+",0";
                }
            }
        }
        // Leg armour uses slot number 4. Platelegs draw from 77 to 81, and pants from 59 to 75.
        if (itemType == 4)
        {
            // Generates pants or platelegs
            int gType = Random.Range(0, 2);
            if (gType == 1)
            {
                if (isRare == true)
                {
                    return rareType + " Platelegs," + Random.Range(77, 82).ToString() + ",4," + value + ",0,1,1:" + newItemBasePower + ";" + bonusID1 + ":" + bonusAmountone + ";" + bonusID2 + ":" + bonusAmounttwo + ",2";
                }
                else if (isNamed == true)
                {
                    return newItemName + " Platelegs of " + bonus + "," + Random.Range(77, 82).ToString() + ",4," + value + ",0,1,1:" + newItemBasePower + ";" + bonusID1 + ":" + bonusAmountone + ",1";
                }
                else
                {
                    return "Steel Platelegs," + Random.Range(77, 82).ToString() + ",4," + value + ",0,1,1:" + newItemBasePower+",0";
                }
            }
            else
            {
                if (isRare == true)
                {
                    return rareType + " Pants," + Random.Range(59, 76).ToString() + ",4," + value + ",0,1,1:" + newItemBasePower + ";" + bonusID1 + ":" + bonusAmountone + ";" + bonusID2 + ":" + bonusAmounttwo + ",2";
                }
                else if (isNamed == true)
                {
                    return newItemName + " Pants of " + bonus + "," + Random.Range(59, 76).ToString() + ",4," + value + ",0,1,1:" + newItemBasePower + ";" + bonusID1 + ":" + bonusAmountone + ",1";
                }
                else
                {
                    return "Pants," + Random.Range(59, 76).ToString() + ",4," + value + ",0,1,1:" + newItemBasePower+",0";
                }
            }
        }
        // Generates a ring
	    if(itemType==5)
	    {
            // Rings have a single form with the fixed second field 114, so only the rare and named
            // rolls change the record.
            if(isRare==true){
                return rareType + " Ring,114,5," + value + ",0,1,1:" + newItemBasePower + ";" + bonusID1 + ":" + bonusAmountone + ";" + bonusID2 + ":" + bonusAmounttwo + ",2";
            }else if(isNamed==true){
                // The named form is called a band, while the plain form is a gold ring.
                return newItemName + " Band of " + bonus + ",114,5," + value + ",0,1,1:" + newItemBasePower + ";" + bonusID1 + ":" + bonusAmountone + ",1";
            }else{
                return "Gold Ring,114,5," + value + ",0,1,1:" + newItemBasePower+",0";
            }
	    }
                // Generates an amulet
	    if(itemType==6)
	    {
            // Amulets follow the ring pattern, with slot number 6 and the fixed second field 115.
            if (isRare == true)
            {
                return rareType + " Amulet,115,6," + value + ",0,1,1:" + newItemBasePower + ";" + bonusID1 + ":" + bonusAmountone + ";" + bonusID2 + ":" + bonusAmounttwo + ",2";
            }
            else if(isNamed==true){
                return newItemName + " Amulet of " + bonus + ",115,6," + value + ",0,1,1:" + newItemBasePower + ";" + bonusID1 + ":" + bonusAmountone + ",1";
            }else{
                return "Golden Necklace,115,6," + value + ",0,1,1:" + newItemBasePower+",0";
            }
        }
        // Weapons use slot number 7, except shields and shoulders, which use 10 and 11. Each of
        // the eight kinds has a one-in-eight chance.
        if (itemType == 7)
        {
            // Generates a weapon
            int weaponType = Random.Range(0, 8);
            // Sword
            if (weaponType == 0)
            {
                if (isRare == true)
                {
                    // Weapon stat lists open with 0:power, where armour uses 1:power. Swords draw
                    // their second field as 85 or 86.
                    return rareType + " Sword," + Random.Range(85, 87).ToString() + ",7," + value + ",0,1,0:" + newItemBasePower + ";" + bonusID1 + ":" + bonusAmountone + ";" + bonusID2 + ":" + bonusAmounttwo + ",2";
                }
                else if (isNamed == true)
                {
                    return newItemName + " Sword of " + bonus + "," + Random.Range(85, 87).ToString() + ",7," + value + ",0,1,0:" + newItemBasePower + ";" + bonusID1 + ":" + bonusAmountone + ",1";
                }
                else
                {
                    return "Longsword," + Random.Range(85, 87).ToString() + ",7," + value + ",0,1,0:" + newItemBasePower+",0";
                }
            }
            // Axe
            if (weaponType == 1)
            {
                if (isRare == true)
                {
                    // The axe's second field is drawn as 0 or 1.
                    return rareType + " Axe," + Random.Range(0, 2).ToString() + ",7," + value + ",0,1,0:" + newItemBasePower + ";" + bonusID1 + ":" + bonusAmountone + ";" + bonusID2 + ":" + bonusAmounttwo + ",2";
                }
                else if (isNamed == true)
                {
                    return newItemName + " Axe of " + bonus + "," + Random.Range(0, 2).ToString() + ",7," + value + ",0,1,0:" + newItemBasePower + ";" + bonusID1 + ":" + bonusAmountone + ",1";
                }
                else
                {
                    return "Battle Axe," + Random.Range(0, 2).ToString() + ",7," + value + ",0,1,0:" + newItemBasePower+",0";
                }
            }
            // Hammer
            if (weaponType == 2)
            {
                if (isRare == true)
                {
                    // Hammers, bows, crossbows and pickaxes use fixed second fields instead of
                    // ranges.
                    return rareType + " Hammer,51,7," + value + ",0,1,0:" + newItemBasePower + ";" + bonusID1 + ":" + bonusAmountone + ";" + bonusID2 + ":" + bonusAmounttwo + ",2";
                }
                else if (isNamed == true)
                {
                    return newItemName + " Hammer of " + bonus + ",51,7," + value + ",0,1,0:" + newItemBasePower + ";" + bonusID1 + ":" + bonusAmountone + ",1";
                }
                else
                {
                    return "War Hammer,51,7," + value + ",0,1,0:" + newItemBasePower+",0";
                }
            }
            // Bow
            if(weaponType==3)
            {
                if (isRare == true)
                {
                    return rareType + " Bow,27,7," + value + ",0,1,0:" + newItemBasePower + ";" + bonusID1 + ":" + bonusAmountone + ";" + bonusID2 + ":" + bonusAmounttwo + ",2";
                }
                else if(isNamed==true){
                    return newItemName + " Bow of " + bonus + ",27,7," + value + ",0,1,0:" + newItemBasePower + ";" + bonusID1 + ":" + bonusAmountone + ",1";
                }else{
                    return "Wooden Bow,27,7," + value + ",0,1,0:" + newItemBasePower+",0";
                }
            }
            // Crossbow
            if (weaponType == 4)
            {
                if (isRare == true)
                {
                    return rareType + " Crossbow,28,7," + value + ",0,1,0:" + newItemBasePower + ";" + bonusID1 + ":" + bonusAmountone + ";" + bonusID2 + ":" + bonusAmounttwo + ",2";
                }
                else if(isNamed==true){
                    return newItemName + " Crossbow of " + bonus + ",28,7," + value + ",0,1,0:" + newItemBasePower + ";" + bonusID1 + ":" + bonusAmountone + ",1";
                }else{
                    return "Crossbow,28,7," + value + ",0,1,0:" + newItemBasePower+",0";
                }
            }
            
            // Pickaxe
            if(weaponType == 5)
            {
                if (isRare == true)
                {
                    return rareType + " Pickaxe,116,7," + value + ",0,1,0:" + newItemBasePower + ";" + bonusID1 + ":" + bonusAmountone + ";" + bonusID2 + ":" + bonusAmounttwo + ",2";
                }
                else if(isNamed==true){
                    return newItemName + " Pickaxe of " + bonus + ",116,7," + value + ",0,1,0:" + newItemBasePower + ";" + bonusID1 + ":" + bonusAmountone + ",1";
                }else{
                    return "Pickaxe,116,7," + value + ",0,1,0:" + newItemBasePower+",0";
                }
            }

            // shild
            if (weaponType == 6)
            {
                // its balanced out to be more ppwerful right
                newItemBasePower = (System.Convert.ToInt32(newItemBasePower) * 2).ToString();

                // The doubled power reaches only the stat list. value was already computed from
                // the undoubled power, so a shield is worth the same as any other item with the
                // same rolls.
                if (isRare == true)
                {
                    // Shields switch back to the 1:power stat key that armour uses, with slot
                    // number 10 and a second field of 117 or 118.
                    return rareType + " Shield," + Random.Range(117, 119).ToString() + ",10," + value + ",0,1,1:" + newItemBasePower + ";" + bonusID1 + ":" + bonusAmountone + ";" + bonusID2 + ":" + bonusAmounttwo + ",2";
                }
                else if (isNamed == true)
                {
                    return newItemName + " Shield of " + bonus + "," + Random.Range(117, 119).ToString() + ",10," + value + ",0,1,1:" + newItemBasePower + ";" + bonusID1 + ":" + bonusAmountone + ",1";
                }
                else
                {
                    return "Shield," + Random.Range(117, 119).ToString() + ",10," + value + ",0,1,1:" + newItemBasePower+",0";
                }
            }
            // The last weapon roll yields shoulder armour in slot number 11, with a second field
            // of 119 or 120 and the 1:power stat key.
            if (weaponType == 7)
            {
                if (0 == 0)
                {
                    if (isRare == true)
                    {
                        return rareType + " Shoulders," + Random.Range(119, 121).ToString() + ",11," + value + ",0,1,1:" + newItemBasePower + ";" + bonusID1 + ":" + bonusAmountone + ";" + bonusID2 + ":" + bonusAmounttwo + ",2";
                    }
                    else if (isNamed == true)
                    {
                        return newItemName + " Shoulders of " + bonus + "," + Random.Range(119, 121).ToString() + ",11," + value + ",0,1,1:" + newItemBasePower + ";" + bonusID1 + ":" + bonusAmountone + ",1";
                    }
                    else
                    {
                        return "Shoulder Pads," + Random.Range(119, 121).ToString() + ",11," + value + ",0,1,1:" + newItemBasePower+",0";
                    }
                }

            }
        }
		// This is reached only when itemType matches none of the branches above, so the caller
		// gets an empty string instead of an item record.
		return string.Empty;
	}	
}

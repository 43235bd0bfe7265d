/*
 * Casts the player's sixteen spells by id, charging mana from the player and subtracting damage
 * from enemy health components. Cast resolves a target, switching to the nearest live enemy when
 * the given one is not tagged as an enemy, then dispatches to one method per spell. Single-target
 * spells spawn their effect on the target and hit only it. Area spells spawn at the player and hit
 * each tagged enemy within 5 units. All of them share one damage and cost formula indexed into
 * SpellDmgs and SpellCosts by spell id, and Update runs a decaying camera shake.
 */
using UnityEngine;

public class Spells : MonoBehaviour
{

	/// <summary>
	/// Indexed by spell id, like SpellDmgs and SpellCosts, so every case in Cast needs an entry at
	/// the same index in all three arrays.
	/// </summary>
	public GameObject[] spellEffects; //Stores all the particle effects in here

	public GameObject player;
	public Player p;

	public NPCHandler nh;

	/// <summary>
	/// Seconds of shake left; Update counts it down while jittering the main camera.
	/// </summary>
	public float shake=0.0f;
	/// <summary>
	/// Radius of the random camera offset while shaking.
	/// </summary>
	private float shakeAmount = 0.001f;
	/// <summary>
	/// Multiplier on the countdown; at 1, shake drains by one unit per second.
	/// </summary>
	private float decreaseFactor = 1.0f;	

	/// <summary>
	/// Base damage and base mana cost per spell id; the casting methods add player stats to the
	/// first and subtract stats from the second.
	/// </summary>
	public int[] SpellDmgs;
	public int[] SpellCosts;

	/// <summary>
	/// Cast sets this, and every spell method reads it through GetAbilityLevel. Calling a spell
	/// method directly therefore uses the id of the last Cast.
	/// </summary>
	public int SelectedSpell;

	/// <summary>
	/// Scratch values shared by all spell methods; they keep the last computed numbers between
	/// casts.
	/// </summary>
	private int totalCost;
	private int totalDmg;


    // Use this for initialization
    void Start()
    {
        // Resolved by name once; Cast measures its distance checks from this object.
        player = GameObject.Find("Player");

        p = GameObject.Find("PlayerScript").GetComponent<Player>();
    }

    /// <summary>
    /// Validates or replaces the target, then runs the spell with that id. An id outside 0 to 15
    /// falls to the default case and does nothing.
    /// </summary>
    public void Cast(int id, Transform target)
    {

        SelectedSpell = id;
        // if the target (which is the tag we are targeting) isnt an enemy or isnt online, find the closest enemy, otherwise cancel cast
        if (target.tag != "ENEMY") // If the target isnt the enmey
        {
            // Only enemies closer than 100 units can be picked, and the loop keeps the nearest one
            // found. If none is that close, target stays the original object and the checks below
            // decide.
            float distance = 100f; // Distance to measure from
            GameObject[] gos = GameObject.FindGameObjectsWithTag("ENEMY"); // Find all game objects with tag enemy and store in temp
            foreach (GameObject go in gos)
            {
                
                float curDistance = Vector3.Distance(go.transform.position, player.transform.position);
                // The comparison is strict, so of two enemies at the same distance the one
                // returned first keeps the pick.
                if (curDistance < distance)
                {
                    target = go.transform;
                    distance = curDistance;
                }
            }



            // Add a check an didnt update portals array of monsters when dying, which are blow up particles, etc. this will check if they are still in the list and not an alive enemy
            nh = target.GetComponent<NPCHandler>();

            //if it is no enemy or their health is 0, stop casting the spell
            if (nh == null || nh.Health <= 0)
                return;

            // A replacement target farther than 10 units from the player cancels the cast. A
            // target that was already tagged as an enemy skips this range check entirely.
            if (Vector3.Distance(target.transform.position, player.transform.position) > 10)
                return;

        }
        // Area spells (8, 9 and 11 to 15) take no target, but the checks above still run. Casting
        // one at a non-enemy target stops early unless a live enemy is within 10 units.
        switch (id)
        {
            case 0:
                Ignite(target);
                break;
            case 1:
                WaterStrike(target);
                break;
            case 2:
                HurlRock(target);
                break;
            case 3:
                Shock(target);
                break;
            case 4:
                Fireball(target);
                break;
            case 5:
                IceShard(target);
                break;
            case 6:
                Tangle(target);
                break;
            case 7:
                ElectricBolt(target);
                break;
            case 8:
                FireStrike();
                break;
            case 9:
                Hail();
                break;
            case 10:
                Spikes(target);
                break;
            case 11:
                LightningStorm();
                break;
            case 12:
                MagmaWave();
                break;
            case 13:
                Tsunami();
                break;
            case 14:
                Earthquake();
                break;
            case 15:
                Zeus();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Single-target pattern shared with ids 1 to 7 and 10. It needs MP of at least the base cost
    /// and an enemy-tagged target. It then spawns the effect on the target, subtracts damage and
    /// charges the reduced cost.
    /// </summary>
    public void Ignite(Transform target)
    {

        // Affordability is checked against the base cost, before the stat reductions below lower
        // it.
        if (p.playerCurrentMP >= SpellCosts[0] && target.tag == "ENEMY")
        {
            Instantiate(spellEffects[0], target.position, Quaternion.identity);
            nh = target.GetComponent<NPCHandler>();

            // Example: base cost 30, magicStat 5 and ability level 2 give 30 - 5 - 4 = 21. With a
            // base of 15 the result would be 6, and the floor below lifts it to 10.
            totalCost = SpellCosts[0] - (p.magicStat * 1) - (p.GetAbilityLevel(SelectedSpell) * 2);
            // Example: base 20, magicStat 5, attackMagicSkill 3 and ability level 2 give 20 + 5 +
            // 6 + 4 = 35.
            totalDmg = (SpellDmgs[0] + (p.magicStat * 1) + (p.attackMagicSkill * 2) + (p.GetAbilityLevel(SelectedSpell) * 2));

            // A cast costs at least 10 mana, however high the player's stats get.
            if (totalCost < 10)
                totalCost = 10;

            nh.Health -= totalDmg;
            p.DeductMana(totalCost);
        }

        // These log the shared fields, so when the cast is refused they show the values left from
        // the previous spell.
        Debug.Log("Total Damage: " + totalDmg);

        Debug.Log("Mana Cost: " + totalCost);
	}//end ignite	


	/// <summary>
	/// Same flow as Ignite with index 4. Here damage is computed before cost, which changes
	/// nothing, since neither value reads the other.
	/// </summary>
	public void Fireball(Transform target)
	{
		
		if(p.playerCurrentMP >= SpellCosts[4] && target.tag == "ENEMY")
		{
			Instantiate(spellEffects[4] , target.position, Quaternion.identity);
			nh = target.GetComponent<NPCHandler>();

            totalDmg = (SpellDmgs[4] + (p.magicStat * 1) + (p.attackMagicSkill * 2) + (p.GetAbilityLevel(SelectedSpell) * 2));
            totalCost = SpellCosts[4] - (p.magicStat * 1) - (p.GetAbilityLevel(SelectedSpell) * 2);

            if (totalCost < 10)
                totalCost = 10;

            nh.Health -= totalDmg;
            p.DeductMana(totalCost);

		}


	}
	/// <summary>
	/// Area pattern shared with ids 9 and 11 to 15. It spawns the effect at the player, damages
	/// each enemy within 5 units, then charges mana once whether or not any enemy was hit.
	/// </summary>
	public void FireStrike()
	{
		
		
		if(p.playerCurrentMP >= SpellCosts[8])
		{
			Instantiate(spellEffects[8] , player.transform.position, Quaternion.identity);
			GameObject[] gos = GameObject.FindGameObjectsWithTag ("ENEMY"); // Find all game objects with tag enemy and store in temp
			foreach (GameObject go in gos) 
			{
				if(go.tag == "ENEMY")
				{							
					// Measured from the object named Player, which is looked up again for each
					// enemy.
					float distance = Vector3.Distance(GameObject.Find ("Player").transform.position, go.transform.position);

					// The comparison is strict, so an enemy exactly 5 units away takes no damage.
					if (distance < 5f)
					{
						nh = go.GetComponent<NPCHandler>();

						// Same formula as the single-target spells, so every enemy in range takes
						// the same amount.
						totalDmg = (SpellDmgs[8] + (p.magicStat * 1) + (p.attackMagicSkill * 2)+ (p.GetAbilityLevel(SelectedSpell) * 2));

						Debug.Log("Total Damage: " + totalDmg);
						nh.Health -= totalDmg;	
					}
				}
			}

            // Uses the same reduction and floor as Ignite, applied once per cast rather than once
            // per enemy.
            totalCost = SpellCosts[8] - (p.magicStat * 1) - (p.GetAbilityLevel(SelectedSpell) * 2);

            if (totalCost < 10)
                totalCost = 10;

            p.DeductMana(totalCost);
		}
    }
    /// <summary>
    /// Area spell for id 12. The magnitude of the position difference equals the Vector3.Distance
    /// used in FireStrike, so the 5-unit radius behaves the same.
    /// </summary>
    public void MagmaWave()
    {


        if (p.playerCurrentMP >= SpellCosts[12])
        {
            Instantiate(spellEffects[12], player.transform.position, Quaternion.identity);
            GameObject[] gos = GameObject.FindGameObjectsWithTag("ENEMY"); // Find all game objects with tag enemy and store in temp
            foreach (GameObject go in gos)
            {
                if (go.tag == "ENEMY")
                {
                    float distance = (GameObject.Find("Player").transform.position - go.transform.position).magnitude;

                    if (distance < 5f)
                    {
                        nh = go.GetComponent<NPCHandler>();

                        totalDmg = (SpellDmgs[12] + (p.magicStat * 1) + (p.attackMagicSkill * 2) + (p.GetAbilityLevel(SelectedSpell) * 2));

                        nh.Health -= totalDmg;
                    }
                }
            }
            totalCost = SpellCosts[12] - (p.magicStat * 1) - (p.GetAbilityLevel(SelectedSpell) * 2);

            if (totalCost < 10)
                totalCost = 10;

            p.DeductMana(totalCost);
        }
    }
    /// <summary>
    /// Single-target spell for id 1, following Ignite's checks and formulas with index 1.
    /// </summary>
    public void WaterStrike(Transform target)
    {

        if (p.playerCurrentMP >= SpellCosts[1] && target.tag == "ENEMY")
        {
            Instantiate(spellEffects[1], target.position, Quaternion.identity);
            nh = target.GetComponent<NPCHandler>();

            totalDmg = (SpellDmgs[1] + (p.magicStat * 1) + (p.attackMagicSkill * 2) + (p.GetAbilityLevel(SelectedSpell) * 2));
            totalCost = SpellCosts[1] - (p.magicStat * 1) - (p.GetAbilityLevel(SelectedSpell) * 2);

            if (totalCost < 10)
                totalCost = 10;

            nh.Health -= totalDmg;
            p.DeductMana(totalCost);

        }


    }
    /// <summary>
    /// Id 5, using the same single-target flow with index 5.
    /// </summary>
    public void IceShard(Transform target)
    {
        if (p.playerCurrentMP >= SpellCosts[5] && target.tag == "ENEMY")
        {
            Instantiate(spellEffects[5], target.position, Quaternion.identity);
            nh = target.GetComponent<NPCHandler>();

            totalDmg = (SpellDmgs[5] + (p.magicStat * 1) + (p.attackMagicSkill * 2) + (p.GetAbilityLevel(SelectedSpell) * 2));
            totalCost = SpellCosts[5] - (p.magicStat * 1) - (p.GetAbilityLevel(SelectedSpell) * 2);

            if (totalCost < 10)
                totalCost = 10;

            nh.Health -= totalDmg;
            p.DeductMana(totalCost);
        }
    }
    /// <summary>
    /// Id 9, using the same area flow as FireStrike with index 9.
    /// </summary>
    public void Hail()
    {


        if (p.playerCurrentMP >= SpellCosts[9])
        {
            Instantiate(spellEffects[9], player.transform.position, Quaternion.identity);
            GameObject[] gos = GameObject.FindGameObjectsWithTag("ENEMY"); // Find all game objects with tag enemy and store in temp
            foreach (GameObject go in gos)
            {
                if (go.tag == "ENEMY")
                {
                    float distance = (GameObject.Find("Player").transform.position - go.transform.position).magnitude;

                    if (distance < 5f)
                    {
                        nh = go.GetComponent<NPCHandler>();

                        totalDmg = (SpellDmgs[9] + (p.magicStat * 1) + (p.attackMagicSkill * 2) + (p.GetAbilityLevel(SelectedSpell) * 2));

                        nh.Health -= totalDmg;
                    }
                }
            }
            totalCost = SpellCosts[9] - (p.magicStat * 1) - (p.GetAbilityLevel(SelectedSpell) * 2);

            if (totalCost < 10)
                totalCost = 10;

            p.DeductMana(totalCost);
        }

    }
    /// <summary>
    /// Id 13, using the area flow with index 13.
    /// </summary>
    public void Tsunami()
    {


        if (p.playerCurrentMP >= SpellCosts[13])
        {
            Instantiate(spellEffects[13], player.transform.position, Quaternion.identity);
            GameObject[] gos = GameObject.FindGameObjectsWithTag("ENEMY"); // Find all game objects with tag enemy and store in temp
            foreach (GameObject go in gos)
            {
                if (go.tag == "ENEMY")
                {
                    float distance = (GameObject.Find("Player").transform.position - go.transform.position).magnitude;

                    if (distance < 5f)
                    {
                        nh = go.GetComponent<NPCHandler>();

                        totalDmg = (SpellDmgs[13] + (p.magicStat * 1) + (p.attackMagicSkill * 2) + (p.GetAbilityLevel(SelectedSpell) * 2));

                        nh.Health -= totalDmg;
                    }
                }
            }
            totalCost = SpellCosts[13] - (p.magicStat * 1) - (p.GetAbilityLevel(SelectedSpell) * 2);

            if (totalCost < 10)
                totalCost = 10;

            p.DeductMana(totalCost);
        }
    }
    /// <summary>
    /// Id 2, using the single-target flow with index 2.
    /// </summary>
    public void HurlRock(Transform target)
    {
        if (p.playerCurrentMP >= SpellCosts[2] && target.tag == "ENEMY")
        {
            Instantiate(spellEffects[2], target.position, Quaternion.identity);
            nh = target.GetComponent<NPCHandler>();

            totalDmg = (SpellDmgs[2] + (p.magicStat * 1) + (p.attackMagicSkill * 2) + (p.GetAbilityLevel(SelectedSpell) * 2));
            totalCost = SpellCosts[2] - (p.magicStat * 1) - (p.GetAbilityLevel(SelectedSpell) * 2);

            if (totalCost < 10)
                totalCost = 10;

            nh.Health -= totalDmg;
            p.DeductMana(totalCost);

        }
    }
    /// <summary>
    /// Id 6, using the single-target flow with index 6.
    /// </summary>
    public void Tangle(Transform target)
    {

        if (p.playerCurrentMP >= SpellCosts[6] && target.tag == "ENEMY")
        {
            Instantiate(spellEffects[6], target.position, Quaternion.identity);
            nh = target.GetComponent<NPCHandler>();

            totalDmg = (SpellDmgs[6] + (p.magicStat * 1) + (p.attackMagicSkill * 2) + (p.GetAbilityLevel(SelectedSpell) * 2));
            totalCost = SpellCosts[6] - (p.magicStat * 1) - (p.GetAbilityLevel(SelectedSpell) * 2);

            if (totalCost < 10)
                totalCost = 10;

            nh.Health -= totalDmg;
            p.DeductMana(totalCost);
        }

    }
    /// <summary>
    /// Id 10, using the single-target flow with index 10.
    /// </summary>
    public void Spikes(Transform target)
    {
        if (p.playerCurrentMP >= SpellCosts[10] && target.tag == "ENEMY")
        {
            Instantiate(spellEffects[10], target.position, Quaternion.identity);
            nh = target.GetComponent<NPCHandler>();

            totalDmg = (SpellDmgs[10] + (p.magicStat * 1) + (p.attackMagicSkill * 2) + (p.GetAbilityLevel(SelectedSpell) * 2));
            totalCost = SpellCosts[10] - (p.magicStat * 1) - (p.GetAbilityLevel(SelectedSpell) * 2);

            if (totalCost < 10)
                totalCost = 10;

            nh.Health -= totalDmg;
            p.DeductMana(totalCost);

        }


    }
    /// <summary>
    /// Id 14, using the area flow with index 14.
    /// </summary>
    public void Earthquake()
    {

        if (p.playerCurrentMP >= SpellCosts[14])
        {
            Instantiate(spellEffects[14], player.transform.position, Quaternion.identity);
            GameObject[] gos = GameObject.FindGameObjectsWithTag("ENEMY"); // Find all game objects with tag enemy and store in temp
            foreach (GameObject go in gos)
            {
                if (go.tag == "ENEMY")
                {
                    float distance = (GameObject.Find("Player").transform.position - go.transform.position).magnitude;

                    if (distance < 5f)
                    {
                        nh = go.GetComponent<NPCHandler>();

                        totalDmg = (SpellDmgs[14] + (p.magicStat * 1) + (p.attackMagicSkill * 2) + (p.GetAbilityLevel(SelectedSpell) * 2));

                        nh.Health -= totalDmg;
                    }
                }
            }
            totalCost = SpellCosts[14] - (p.magicStat * 1) - (p.GetAbilityLevel(SelectedSpell) * 2);

            if (totalCost < 10)
                totalCost = 10;

            p.DeductMana(totalCost);
        }

    }
    /// <summary>
    /// Id 3, using the single-target flow with index 3.
    /// </summary>
    public void Shock(Transform target)
    {

        if (p.playerCurrentMP >= SpellCosts[3] && target.tag == "ENEMY")
        {
            Instantiate(spellEffects[3], target.position, Quaternion.identity);
            nh = target.GetComponent<NPCHandler>();

            totalDmg = (SpellDmgs[3] + (p.magicStat * 1) + (p.attackMagicSkill * 2) + (p.GetAbilityLevel(SelectedSpell) * 2));
            totalCost = SpellCosts[3] - (p.magicStat * 1) - (p.GetAbilityLevel(SelectedSpell) * 2);

            if (totalCost < 10)
                totalCost = 10;

            nh.Health -= totalDmg;
            p.DeductMana(totalCost);


        }
    }
    /// <summary>
    /// Id 7, using the single-target flow with index 7.
    /// </summary>
    public void ElectricBolt(Transform target)
    {


        if (p.playerCurrentMP >= SpellCosts[7] && target.tag == "ENEMY")
        {
            Instantiate(spellEffects[7], target.position, Quaternion.identity);
            nh = target.GetComponent<NPCHandler>();

            totalDmg = (SpellDmgs[7] + (p.magicStat * 1) + (p.attackMagicSkill * 2) + (p.GetAbilityLevel(SelectedSpell) * 2));
            totalCost = SpellCosts[7] - (p.magicStat * 1) - (p.GetAbilityLevel(SelectedSpell) * 2);

            if (totalCost < 10)
                totalCost = 10;

            nh.Health -= totalDmg;
            p.DeductMana(totalCost);
        }


    }
    /// <summary>
    /// Id 11, using the area flow with index 11.
    /// </summary>
    public void LightningStorm()
    {


        if (p.playerCurrentMP >= SpellCosts[11])
        {
            Instantiate(spellEffects[11], player.transform.position, Quaternion.identity);
            GameObject[] gos = GameObject.FindGameObjectsWithTag("ENEMY"); // Find all game objects with tag enemy and store in temp
            foreach (GameObject go in gos)
            {
                if (go.tag == "ENEMY")
                {
                    float distance = (GameObject.Find("Player").transform.position - go.transform.position).magnitude;

                    if (distance < 5f)
                    {
                        nh = go.GetComponent<NPCHandler>();

                        totalDmg = (SpellDmgs[11] + (p.magicStat * 1) + (p.attackMagicSkill * 2) + (p.GetAbilityLevel(SelectedSpell) * 2));

                        nh.Health -= totalDmg;
                    }
                }
            }
            totalCost = SpellCosts[11] - (p.magicStat * 1) - (p.GetAbilityLevel(SelectedSpell) * 2);

            if (totalCost < 10)
                totalCost = 10;

            p.DeductMana(totalCost);
        }
    }

    /// <summary>
    /// Id 15, using the area flow with index 15; like the other area spells, it never reads a
    /// target.
    /// </summary>
    public void Zeus()
    {
        if (p.playerCurrentMP >= SpellCosts[15])
        {
            Instantiate(spellEffects[15], player.transform.position, Quaternion.identity);
            GameObject[] gos = GameObject.FindGameObjectsWithTag("ENEMY"); // Find all game objects with tag enemy and store in temp
            foreach (GameObject go in gos)
            {
                if (go.tag == "ENEMY")
                {
                    float distance = (GameObject.Find("Player").transform.position - go.transform.position).magnitude;

                    if (distance < 5f)
                    {
                        nh = go.GetComponent<NPCHandler>();

                        totalDmg = (SpellDmgs[15] + (p.magicStat * 1) + (p.attackMagicSkill * 2) + (p.GetAbilityLevel(SelectedSpell) * 2));

                        nh.Health -= totalDmg;
                    }
                }
            }
            totalCost = SpellCosts[15] - (p.magicStat * 1) - (p.GetAbilityLevel(SelectedSpell) * 2);

            if (totalCost < 10)
                totalCost = 10;

            p.DeductMana(totalCost);
        }
    }

    /// <summary>
    /// Runs the camera shake whenever shake is positive, so setting shake to a positive value is
    /// all it takes to start one.
    /// </summary>
    private void Update()
    {

        if (shake > 0)
        {
            // Replaces the camera's local position rather than adding to it, picking a new point
            // inside a sphere of radius shakeAmount each frame.
            Camera.main.transform.localPosition = Random.insideUnitSphere * shakeAmount;
            // With shake at 0.5 and decreaseFactor at 1, the countdown reaches zero after about
            // half a second of frames.
            shake -= Time.deltaTime * decreaseFactor;
        }
        else
        {
            // Resets any value below zero back to 0, so shake reads exactly 0 once finished.
            shake = 0f;
        }
    }
}

using UnityEngine;

/// <summary>
/// Moves straight forward each frame and damages its target on contact; forNPC flips it to hit
/// enemies instead of the player.
/// </summary>
public class Projectile : MonoBehaviour {
  
  public GameObject explosion;
  public GameObject hitMarker;
  private Player p;

  public Transform target;

  private NPCHandler nh;

  private float projectileSpeed= 10f;
  public float expireTime= 10f;
  public int DmgAmt;

  public bool forNPC;
  
    // Use this for initialization
  private void Start ()
  {
      p = GameObject.Find("PlayerScript").GetComponent<Player>();

      if (forNPC)
          this.gameObject.layer = 0;
  }
  
    // Update is called once per frame
    void Update ()
  {
    // Removed after expireTime seconds or once the target is gone, so a missed shot never lives
    // forever.
    expireTime-=Time.deltaTime;
    if(expireTime <= 0 || target==null)
    {
      Destroy(gameObject); //To destroy the spawned object mentioned in the Unity Editor
      return;
    }
    nh = target.GetComponent<NPCHandler>();
    // Flies along its own forward axis, so it must be spawned already facing the target.
    transform.Translate(Vector3.forward * projectileSpeed * Time.deltaTime);
  }

  void OnCollisionEnter(Collision col)
  {

      Debug.Log("Projectile Collided! with: " + col.transform.name);

      // NPC-side shots hit any ENEMY they touch, not only the assigned target.
      if (col.transform == target || (forNPC && col.transform.tag == "ENEMY"))
      {
        
          // Check if the enemy is to see which one we should set
          if (forNPC)
              nh = col.transform.GetComponent<NPCHandler>();
          
          Hit();
      }
      else
      {
          // Friendly shots pass through the player instead of being destroyed.
          if (forNPC && col.transform.name == "Player")
          {
              return;
          }
          Destroy(this.gameObject);

          
      }
  }

    private void Hit()
    {
        // Only the fireball clone spawns an explosion; the name must match the instantiated prefab
        // exactly.
        if (this.gameObject.name == "FireballProjectile(Clone)")
        {
            Instantiate(explosion, transform.position, transform.rotation);
        }

        // Check if we are hitting the player, or the enemy
        if (forNPC)
        {
            nh.Health -= DmgAmt;
        }
        else
        {
            p.DeductHealth(DmgAmt);

        }


        // The damage number attaches to the assigned target even when a different enemy was
        // struck.
        FloatingNum fr = target.gameObject.AddComponent<FloatingNum>();
        fr.Point = DmgAmt;
        fr.isDmg = true;

        Destroy(this.gameObject);
    }

	

}

using UnityEngine;

public class BuildHero : MonoBehaviour {
	
	// One piece of the hero's look per equipment slot, in playerEquipped's '|' order (slot =
	// item type id: 0 Chest, 1 Helmet, 2 Feet, ...). A piece is shown while its slot holds an item.
	public GameObject[] pieces;
	
	void Start () {
		BuildChar();
	}
	
	public void BuildChar(){
		string[] slots = GameObject.Find("PlayerScript").GetComponent<Player>().playerEquipped.Split('|');
		for(int i = 0; i < pieces.Length && i < slots.Length; i++){
			if(pieces[i] != null){
				pieces[i].SetActive(slots[i] != string.Empty);
			}
		}
	}
}

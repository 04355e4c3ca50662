/*
 * Moves two random van indices from notSelected to selected. It then enables a BombTrigger child
 * on selected vans and a PlayerTrigger child on vans still in notSelected.
 */
using UnityEngine;
using System.Collections.Generic;

public class RandomBombPlace : MonoBehaviour 
{
	public GameObject [] Vans;
	public List<int> notSelected = new List <int>();
	public List<int> selected = new List <int>();

	void Start () 
	{
		FindRandom (2);
	}

	public void FindRandom(int iterate)
	{
		for(int i=0 ; i<iterate;i++)
		{
			// Picks a list position, then takes the van index stored there: with notSelected
			// {0,1,2,3} and a roll of 2, van 2 moves to selected.
			int vanIndex = Random.Range (0, notSelected.Count);
			if (vanIndex < notSelected.Count)
				vanIndex = notSelected [vanIndex];
			notSelected.Remove (vanIndex);
			selected.Add (vanIndex);
		}
		ActivateBomb ();
	}
	public void ActivateBomb()
	{
		for (int k =0; k<Vans.Length; k++) {
			if(notSelected.Contains(k)){
				Vans[k].transform.FindChild("PlayerTrigger").gameObject.SetActive(true);
			}
			else if(selected.Contains(k)){
				Vans[k].transform.FindChild("BombTrigger").gameObject.SetActive(true);
			}
		}
	}
}

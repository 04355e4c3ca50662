/*
 * Raises events as items are finished, comparing the shared GameManager defeated count with the
 * level total and with Items_Num.
 */
using UnityEngine;

public class ItemOnDead : MonoBehaviour {

	public enum EnableAfter {
		AllItemDone = -1,
		ThisItemDonw = 0,
		NumberOfItems = 1
	}

	public enum DisableAfter {
		AllItemKilledDisableAfter = -1,
		ThisItemKilledDisableAfter = 0,
		NumberOfItemDisableAfter = 1
	}

	public CustomEvents itemDead;
	
	public bool increamentScore;
	
	[SerializeField]
	public CustomEvents ThisItem;
	[SerializeField]
	public CustomEvents AllItem;
	[SerializeField]
	public CustomEvents NoOfItems;
	public int Items_Num;
	
	public void OnDead(){
		if (increamentScore) {
			GameManager.GM.enemiesDefeated++;
		}
		itemDead.Invoke ();
	}
	
	/// <summary>
	/// The count is raised before the checks, so with levelEnemies 5 the fifth scoring item fires
	/// AllItem. ThisItem fires on every call, after the others.
	/// </summary>
	public void ItemDone()
	{
		if (increamentScore) {
			GameManager.GM.enemiesDefeated++;
		}
		if (GameManager.GM.enemiesDefeated == GameManager.GM.levelEnemies) {
			AllItem.Invoke ();
		}
		if (GameManager.GM.enemiesDefeated == Items_Num) {
			NoOfItems.Invoke ();
		}
		
		ThisItem.Invoke ();
	}
}

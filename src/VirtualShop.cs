/*
 * A component with an empty Start and no behaviour of its own.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using ConsoliDLL;


public class VirtualShop : MonoBehaviour {

	void Start () 
	{
	
	}
}

using UnityEngine;

public class HitCam : MonoBehaviour {
	public Vector3 Org;
	public Vector3 Offset;
	public Vector3 NewPos;
	public Vector3 Xpos;
	public Vector3 Ypos;
	public Vector3 Zpos;
	
	public void UpdatePosition (Transform target) {
		// Adds 5 units along each of the target's axes to the target's position. An unrotated
		// target gives an offset of (5,5,5).
		Org = target.position;
		Xpos = target.right*5;
		Ypos = target.up*5;
		Zpos = target.forward*5;
		
		Offset = Xpos+Ypos+Zpos;
		NewPos = Org + Offset;
		this.transform.position = NewPos;
		this.transform.LookAt (target);
	}
}

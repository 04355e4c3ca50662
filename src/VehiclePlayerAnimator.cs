/*
 * Pins the driver's hands and feet to vehicle transforms during Unity's IK pass, using the
 * Animator on PlayerBodyMesh. When ikActive is set, all four limb goals get full weight and follow
 * any assigned IKPoints. Otherwise only the right hand's weights are set to zero.
 */
using UnityEngine;

public class VehiclePlayerAnimator : MonoBehaviour {

	[System.Serializable]
	public  class IKPointsClass{
		public Transform Hand_Right;
		public Transform Hand_Left;
		public Transform Foot_Right;
		public Transform Foot_Left;
	}
	public IKPointsClass IKPoints;
	public Transform PlayerBodyMesh;

	protected Animator animator;
	public bool ikActive=false;

	
	void Awake () 
	{
		// Cached in Awake, so PlayerBodyMesh must already be assigned when the object wakes.
		animator=PlayerBodyMesh.GetComponent<Animator>();
	}

	void OnAnimatorIK()
	{
		// Skips all IK while the body's Animator is disabled; this check looks the component up
		// again instead of using the cached field.
		if(!PlayerBodyMesh.GetComponent<Animator>().enabled)
			return;
		if(animator) {
			if(ikActive)
			{
				animator.SetIKPositionWeight(AvatarIKGoal.RightHand,1.0f);
				animator.SetIKRotationWeight(AvatarIKGoal.RightHand,1.0f);
				
				animator.SetIKPositionWeight(AvatarIKGoal.LeftHand,1.0f);
				animator.SetIKRotationWeight(AvatarIKGoal.LeftHand,1.0f);
				
				animator.SetIKPositionWeight(AvatarIKGoal.RightFoot,1.0f);
				animator.SetIKRotationWeight(AvatarIKGoal.RightFoot,1.0f);
				
				animator.SetIKPositionWeight(AvatarIKGoal.LeftFoot,1.0f);
				animator.SetIKRotationWeight(AvatarIKGoal.LeftFoot,1.0f);
				
				// A goal whose point is null still has weight 1.0 but gets no position or rotation
				// here.
				if(IKPoints.Hand_Left != null)
				{
					animator.SetIKPosition(AvatarIKGoal.LeftHand,IKPoints.Hand_Left.position);
					animator.SetIKRotation(AvatarIKGoal.LeftHand,IKPoints.Hand_Left.rotation);
				}
				if(IKPoints.Hand_Right != null)
				{
					animator.SetIKPosition(AvatarIKGoal.RightHand,IKPoints.Hand_Right.position);
					animator.SetIKRotation(AvatarIKGoal.RightHand,IKPoints.Hand_Right.rotation);
				}
				
				if(IKPoints.Foot_Right != null)
				{
					animator.SetIKPosition(AvatarIKGoal.RightFoot,IKPoints.Foot_Right.position);
					animator.SetIKRotation(AvatarIKGoal.RightFoot,IKPoints.Foot_Right.rotation);
				}
				
				if(IKPoints.Foot_Left != null)
				{
					animator.SetIKPosition(AvatarIKGoal.LeftFoot,IKPoints.Foot_Left.position);
					animator.SetIKRotation(AvatarIKGoal.LeftFoot,IKPoints.Foot_Left.rotation);
				}
			}
			else          
			{
				// Only the right hand's weights are cleared here; the left hand and both feet get
				// no weight call in this branch.
				animator.SetIKPositionWeight(AvatarIKGoal.RightHand,0);
				animator.SetIKRotationWeight(AvatarIKGoal.RightHand,0); 
			}
		}
	}
}

using UnityEngine;

[RequireComponent(typeof(Animator))]

public class IKControl : MonoBehaviour {

    protected Animator animator;
	//bool for determining if IK should be updated 
	public bool ikActive = false;
	[HideInInspector]
	//transform for both optional and mandatory hand target
	public Transform rightHandTarget = null;
	[HideInInspector]
	public Transform leftHandTarget = null;
	public Transform rightPole = null;
	public Transform leftPole = null;
	public Transform lookObj = null;
	public Transform rightHandNoObj = null;
	public Transform leftHandNoObj = null;
	//transforms of the right hand and left hand with an object
	public Transform rightHandObj = null;
	public Transform leftHandObj = null;
	public Transform leftHandHolding;
	public Transform rightHandHolding;
	public Transform center;
	void Start () 
    {
        animator = GetComponent<Animator>();
	}

	/// <summary>
	/// Unity calls this only when IK Pass is enabled on the Animator layer. A weight of 0 hands the
	/// arms back to the animation; 1 pins them to the targets.
	/// </summary>
	void OnAnimatorIK()
	{
		//checks afainst null reference
		if (animator) {
			//checks to see if IK should be happening
			if (ikActive) {
				//this sets the IK tp both be the pair of hands up just above the shoulder (poles)
				setIK(AvatarIKGoal.RightHand,1.0f,rightHandTarget, AvatarIKHint.RightElbow,rightPole);
				setIK(AvatarIKGoal.LeftHand,1.0f,leftHandTarget, AvatarIKHint.LeftElbow,leftPole);
			} else 
			{
				setIK(AvatarIKGoal.RightHand, 0, rightHandTarget, AvatarIKHint.RightElbow, rightPole);
				setIK(AvatarIKGoal.LeftHand, 0, leftHandTarget, AvatarIKHint.LeftElbow, leftPole);
			}
		}
	}

	/// <summary>
	/// Targets start null, so setIK does nothing until this has been called. The empty-hand targets
	/// are the default, and they are replaced when an object is held.
	/// </summary>
	public void setTarget(bool hasObject)
	{
		leftHandTarget = leftHandNoObj;
		rightHandTarget = rightHandNoObj;
		//if yes then set the hand transforms to the object hand positions
		if (hasObject)
		{
			leftHandTarget = leftHandObj;
			rightHandTarget = rightHandObj;
		}
	}
	//sets the IK
	private void setIK(AvatarIKGoal goal, float weight, Transform obj, AvatarIKHint poleHint, Transform pole)
	{
		//checks for null reference
		if (obj != null) {
			//sets the position and rotation  of the body to the target
			animator.SetIKPositionWeight(goal, weight);
            animator.SetIKRotationWeight(goal, weight);
            animator.SetIKPosition (goal, obj.position);
            animator.SetIKRotation (goal, obj.rotation);
			//puts poles above shoulders
			animator.SetIKHintPositionWeight(poleHint, weight);
			// The pole is used without a null check, so each assigned hand target needs its pole
			// assigned too.
			animator.SetIKHintPosition(poleHint, pole.position);
		}
	}

}

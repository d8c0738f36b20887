/*
 * Pins both hands and both feet of an animated character to four target transforms through the
 * Animator's inverse-kinematics pass. Unity calls OnAnimatorIK during animation on layers with IK
 * enabled. With ikActive on, it sets every goal's position and rotation weight to weight and moves
 * the goals onto the targets. With ikActive off, it zeroes all weights so the animation plays
 * unchanged.
 */
using UnityEngine;

public class GrabShitIK : MonoBehaviour {

    protected Animator animator;
    public bool ikActive;
    public Transform rightHandObj = null;
    public Transform leftHandObj = null;
    public Transform rightFootObj = null;
    public Transform leftFootObj = null;
    public Transform hand = null;
    public Transform root = null;
    /// <summary>
    /// Blend between animation and IK targets, from 0 (animation only) to 1 (targets fully
    /// reached); this one value drives all eight weights.
    /// </summary>
    public float weight = 1F;
    // Use this for initialization
    void Start() {
        animator = GetComponent<Animator>();
    }

    // Update is called once per frame
    void Update() {

    }

    // Callback for setting up animation IK (inverse kinematics)
    void OnAnimatorIK() {
        // The Animator is fetched in Start, so this check skips IK entirely on an object that has
        // none.
        if (animator) {
            if (ikActive) {
                animator.SetIKPositionWeight(AvatarIKGoal.RightHand, weight);
                animator.SetIKRotationWeight(AvatarIKGoal.RightHand, weight);
                animator.SetIKPositionWeight(AvatarIKGoal.LeftHand, weight);
                animator.SetIKRotationWeight(AvatarIKGoal.LeftHand, weight);
                animator.SetIKPositionWeight(AvatarIKGoal.RightFoot, weight);
                animator.SetIKRotationWeight(AvatarIKGoal.RightFoot, weight);
                animator.SetIKPositionWeight(AvatarIKGoal.LeftFoot, weight);
                animator.SetIKRotationWeight(AvatarIKGoal.LeftFoot, weight);

                // Only rightHandObj is tested; the other three targets are read as soon as it is
                // set, so all four must be assigned together.
                if (rightHandObj != null) {
                    animator.SetIKPosition(AvatarIKGoal.RightHand, rightHandObj.position);
                    animator.SetIKRotation(AvatarIKGoal.RightHand, rightHandObj.rotation);
                    animator.SetIKPosition(AvatarIKGoal.LeftHand, leftHandObj.position);
                    animator.SetIKRotation(AvatarIKGoal.LeftHand, leftHandObj.rotation);
                    animator.SetIKPosition(AvatarIKGoal.RightFoot, rightFootObj.position);
                    animator.SetIKRotation(AvatarIKGoal.RightFoot, rightFootObj.rotation);
                    animator.SetIKPosition(AvatarIKGoal.LeftFoot, leftFootObj.position);
                    animator.SetIKRotation(AvatarIKGoal.LeftFoot, leftFootObj.rotation);
                }
            } else {
                // Turning IK off resets all four limbs.
                animator.SetIKPositionWeight(AvatarIKGoal.RightHand, 0);
                animator.SetIKRotationWeight(AvatarIKGoal.RightHand, 0);
                animator.SetIKPositionWeight(AvatarIKGoal.LeftHand, 0);
                animator.SetIKRotationWeight(AvatarIKGoal.LeftHand, 0);
                animator.SetIKPositionWeight(AvatarIKGoal.RightFoot, 0);
                animator.SetIKRotationWeight(AvatarIKGoal.RightFoot, 0);
                animator.SetIKPositionWeight(AvatarIKGoal.LeftFoot, 0);
                animator.SetIKRotationWeight(AvatarIKGoal.LeftFoot, 0);
            }
        }
    }
}

// Stand-in for FinalIK's limb solver (RootMotion.FinalIK): a plain holder of what the game sets.
using UnityEngine;

namespace RootMotion.FinalIK
{
    /// <summary>
    /// Keeps the chain, goal and weights it is given. Update solves nothing: there is no
    /// animation or skinning to move in the stand-in.
    /// </summary>
    [System.Serializable]
    public class IKSolverLimb
    {
        public enum BendModifier
        {
            Animation
        }

        public Transform bone1;
        public Transform bone2;
        public Transform bone3;
        public Transform root;

        public BendModifier bendModifier;
        public float bendModifierWeight;

        public Vector3 IKPosition;
        public Quaternion IKRotation;
        public float IKPositionWeight;
        public float IKRotationWeight;

        public void SetChain(Transform bone1, Transform bone2, Transform bone3, Transform root)
        {
            this.bone1 = bone1;
            this.bone2 = bone2;
            this.bone3 = bone3;
            this.root = root;
        }

        public void SetIKPositionWeight(float weight)
        {
            IKPositionWeight = weight;
        }

        public void SetIKRotationWeight(float weight)
        {
            IKRotationWeight = weight;
        }

        public void SetIKPosition(Vector3 position)
        {
            IKPosition = position;
        }

        public void SetIKRotation(Quaternion rotation)
        {
            IKRotation = rotation;
        }

        public void Update()
        {
        }
    }
}

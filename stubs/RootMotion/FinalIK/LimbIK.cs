// Stand-in for FinalIK's LimbIK component (RootMotion.FinalIK).

namespace RootMotion.FinalIK
{
    /// <summary>
    /// Holds its solver; no solving is done here.
    /// </summary>
    public class LimbIK : UnityEngine.MonoBehaviour
    {
        public IKSolverLimb solver = new IKSolverLimb();
    }
}

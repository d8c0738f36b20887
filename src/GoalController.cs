using UnityEngine;

/// <summary>
/// On the level's goal checkpoint; holds the score the level sets as the goal's bounty. The car
/// reaching it wins the mission: the bounty is scored, the stars (objectives done, 0..3) are kept
/// when better than before, the next mission is unlocked, and Win saves the run and shows the
/// debrief.
/// </summary>
public class GoalController : MonoBehaviour
{
    public float goalScore;

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "PlayerCar")
        {
            Game game = Game.instance;
            game.score += goalScore;

            // Counted as the HUD and the objective list count them: done once the run's count of
            // the objective's type has reached its quantity.
            int stars = 0;
            foreach (Achievement objective in game.levelController.achievements)
            {
                if (objective.quantity <= game.achievements[(int)objective.type].quantity)
                {
                    stars++;
                }
            }

            int level = game.currentLevel;
            Configuration.Instance.SetMissionData(level, Mathf.Max(stars, Configuration.Instance.GetMissionData(level).stars));
            Configuration.Instance.SetMissionUnlocked(level + 1);

            game.SetGameState(eGameState.Win);
        }
    }
}

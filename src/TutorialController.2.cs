/*
 * Runs a tutorial as a sequence of levels on a trigger ahead of the player car. It copies the
 * current level's achievements and difficulty settings into the parent LevelController. Each time
 * the car passes, it checks those objectives against the Game's achievement counts. When all are
 * met it advances, or destroys itself after the last level. Otherwise it shows the current
 * objective message and moves forward by offset.
 */
using UnityEngine;

public class Tutorialcontroller : MonoBehaviour
{
    public Achievement[] objectives;

    public float offset;

    public GameObject next;

    public string[] objectiveMessage;

    private Game _game;

    public LevelController[] _tutorialLevels;

    public int currentTutorial;

    public bool repeatOnFail = true;

    void Awake()
    {
        _game = FindObjectOfType<Game>();
        LevelController levelController = GetComponentInParent<LevelController>();

        levelController.achievements = _tutorialLevels[currentTutorial].achievements;
        levelController.difficultySettings = _tutorialLevels[currentTutorial].difficultySettings;
        objectives = GetComponentInParent<LevelController>().achievements;

    }

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("PlayerCar"))
        { 
            // The collider is disabled for one second so that several car colliders entering in
            // quick succession count as one pass.
            collider.enabled = false;
            Invoke("SetColliderEnabled",1f);
            bool objectivesComplete = true;
            foreach (var objective in objectives)
            {
                // An objective is met once the game's count for its type reaches its quantity:
                // needing 3 with 2 recorded fails. An empty list passes.
                if (objective.quantity > _game.achievements[(int)objective.type].quantity)
                {
                    objectivesComplete = false;
                }
            }

            if (objectivesComplete)
            {
                currentTutorial += 1;
                if (currentTutorial < _tutorialLevels.Length)
                {
                    LevelController levelController = GetComponentInParent<LevelController>();
                    levelController.achievements = _tutorialLevels[currentTutorial].achievements;
                    levelController.difficultySettings = _tutorialLevels[currentTutorial].difficultySettings;
                    objectives = levelController.achievements;
                }
                else 
                {
                    Destroy(gameObject);
                    return;
                }
            }

            // Also reached on failure, so an unmet objective shows its message again.
            // objectiveMessage needs one entry per tutorial level.
            VFXController.instance.GUITextFadeOut(Common.SplitStringLine(objectiveMessage[currentTutorial],24),new Vector2(0.5f,2.5f), 10);

            transform.position += Vector3.forward * offset;
        }
    }

    void SetColliderEnabled()
    {
        collider.enabled = true;
    }


    void ShowMessage()
    {

    }



}

/*
 * Fills this object's TextMesh with one line per achievement of a level, replacing "#" in each
 * type's culture text with the required quantity. It also places an on or off icon at each line.
 * Awake does this for the game's current level controller. Initialize does the same for a given
 * level and game, appending to any text already present. Each entry steps 0.5 units down in world
 * space.
 */
using UnityEngine;

public class MissionBriefController : MonoBehaviour {

	private string[]	AchievementDescriptions;
    [SerializeField] private GameObject            onIcon;
    [SerializeField] private GameObject            offIcon;
                                               
	// Use this for initialization
	void Awake () 
    {
        Game game = Game.instance;

        TextMesh textElement = GetComponent<TextMesh>();
        int i = 0;
        foreach (Achievement achievement in Game.instance.levelController.achievements)
        {
            string textcell = achievement.type.ToString(Configuration.Instance.currentCulture);
            // Quantity 1500 formatted in an English-style culture becomes "1,500" wherever "#"
            // appears.
            textcell = textcell.Replace("#", achievement.quantity.ToString("n0", Configuration.Instance.currentCulture));
            // Lines are appended, so running both Awake and Initialize lists each achievement
            // twice.
            textElement.text = textElement.text + textcell + "\n";

            Vector3 rank = this.transform.position + Vector3.down * i * 0.5f;

            // The on icon is shown only when the level's quantity equals the game's record for the
            // same type, indexed by the enum value; any difference shows the off icon.
            if (achievement.quantity == game.achievements[(int)achievement.type].quantity)
                Instantiate(onIcon, rank, Quaternion.identity);
            else
                Instantiate(offIcon, rank, Quaternion.identity);

            i++;
        }

	}

    public void Initialize(LevelController currentLevel, Game game)
    {
        TextMesh textElement = GetComponent<TextMesh>();
        int i = 0;
        foreach (Achievement achievement in currentLevel.achievements)
        {
            string textcell = achievement.type.ToString(Configuration.Instance.currentCulture);
            textcell = textcell.Replace("#", achievement.quantity.ToString("n0", Configuration.Instance.currentCulture));
            textElement.text = textElement.text + textcell + "\n";

            Vector3 rank = this.transform.position + Vector3.down * i * 0.5f;
 
            // Icons are instantiated at world positions without a parent, so they don't follow
            // this object afterwards.
            if( achievement.quantity == game.achievements[(int)achievement.type].quantity )
                    Instantiate(onIcon, rank, Quaternion.identity);
            else
                    Instantiate(offIcon, rank, Quaternion.identity);

            i++;
        }

    }
	// Use this for initialization
	void Start () {
    }

    // Update is called once per frame
    void Update () {

	}
}

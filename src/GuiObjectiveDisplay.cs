using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lists the current mission's objectives, one ObjectiveLineDisplay row each, under this object.
/// The objectives are the level's achievements; one is done when the run's count of its type has
/// reached the objective's quantity, as in the HUD.
/// </summary>
public class GuiObjectiveDisplay : MonoBehaviour
{
    /// <summary>
    /// Row prefab carrying an ObjectiveLineDisplay.
    /// </summary>
    [SerializeField]
    private GameObject objectiveLinePrefab;

    /// <summary>
    /// Rows go down from this object's origin by this much each.
    /// </summary>
    [SerializeField]
    private float lineSpacing = 0.5f;

    private List<ObjectiveLineDisplay> _lines = new List<ObjectiveLineDisplay>();

    /// <summary>
    /// Builds the rows again from the current level, dropping any built before.
    /// </summary>
    public void Initialize()
    {
        DestroyButtons();

        Achievement[] objectives = Game.instance.levelController.achievements;
        Achievement[] counts = Game.instance.achievements;

        for (int i = 0; i < objectives.Length; i++)
        {
            Achievement objective = objectives[i];

            // "#" in the objective text stands for the quantity to reach.
            string line = BxNativeLanguage.Instance.GetLanguageValue(Common.GetEnumDescription(objective.type));
            line = line.Replace("#", objective.quantity.ToString("n0", Configuration.Instance.currentCulture));

            bool done = objective.quantity <= counts[(int)objective.type].quantity;

            GameObject row = Instantiate(objectiveLinePrefab);
            row.transform.SetParent(transform, false);

            ObjectiveLineDisplay lineDisplay = row.GetComponent<ObjectiveLineDisplay>();
            lineDisplay.SetObjective(line, done, Vector3.down * lineSpacing * i);
            _lines.Add(lineDisplay);
        }
    }

    /// <summary>
    /// Removes the rows built by Initialize.
    /// </summary>
    public void DestroyButtons()
    {
        foreach (ObjectiveLineDisplay line in _lines)
        {
            if (line != null)
            {
                Destroy(line.gameObject);
            }
        }

        _lines.Clear();
    }
}

/*
 * Fills the end-of-game summary labels from the stats on Game.instance. For each of checkpoints,
 * distance and kills it shows a count and a score or money figure, then it shows the total score
 * and its money value. Nothing runs on its own, so UpdateLabels has to be called once the run's
 * figures are final.
 */
using UnityEngine;

public class LabelsGuiEndGame : MonoBehaviour
{
	[SerializeField]
	private TextMesh LabelMoney;

	[SerializeField]
	private TextMesh LabelScore;

	[SerializeField]
	private TextMesh LabelCheckPoint;

	[SerializeField]
	private TextMesh InfoLabelDistance;

	[SerializeField]
	private TextMesh InfoLabelKills;

	[SerializeField]
	private TextMesh InfoLabelCheckpoints;

	[SerializeField]
	private TextMesh MoneyLabelDistance;

	[SerializeField]
	private TextMesh MoneyLabelKills;

	[SerializeField]
	private TextMesh MoneyLabelCheckpoints;

	private eGameMode _gameMode;

	public void UpdateLabels()
	{
		int checkpoints = Game.instance.checkpointCount;
		// The "n0" format adds group separators in the configured culture and shows no decimals.
		this.InfoLabelCheckpoints.text = checkpoints.ToString("n0", Configuration.Instance.currentCulture);
		// Checkpoint money chains three factors. For example, 3 checkpoints × 100 points × 2 money
		// per point gives "600".
		this.MoneyLabelCheckpoints.text = (checkpoints * Game.instance.pointsPerCheckpoint * Game.instance.moneyPerPoint).ToString("n0", Configuration.Instance.currentCulture);
		float distance = Game.instance.distance;
		// Distance is divided by 1000 and shown with one decimal, so 12345 becomes "12.3". No
		// culture is passed here, so the current thread culture decides the decimal mark.
		this.InfoLabelDistance.text = (distance / 1000f).ToString("n1");
		// This label gets distance times pointsPerDistance only, with no moneyPerPoint factor.
		this.MoneyLabelDistance.text = (distance * Game.instance.pointsPerDistance).ToString("n0", Configuration.Instance.currentCulture);
		this.InfoLabelKills.text = Game.instance.kills.ToString("n0", Configuration.Instance.currentCulture);
		this.MoneyLabelKills.text = Game.instance.killScore.ToString("n0", Configuration.Instance.currentCulture);
		float totalScore = Game.instance.TotalScore;
		this.LabelScore.text = totalScore.ToString("n0", Configuration.Instance.currentCulture);
		// Money is the total score times moneyPerPoint, so a total of 1500 at 2 per point shows
		// "3,000".
		this.LabelMoney.text = (totalScore * Game.instance.moneyPerPoint).ToString("n0", Configuration.Instance.currentCulture);
	}
}

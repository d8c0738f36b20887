/*
 * Shows one level tile's state: its level number, a lock icon, and up to three filled or empty
 * stars. The parameterless SetUnlocked reads this tile's mission record from Configuration and
 * applies it. It runs on every enable and is also called by the level list right after level is
 * assigned, and it returns whether the tile is unlocked. The two-argument overload applies
 * caller-supplied values without that lookup.
 */
using UnityEngine;

public class LevelButtonController : MonoBehaviour
{
	[SerializeField] private GameObject[]	inactiveStars;
	[SerializeField] private GameObject[]	activeStars;
	[SerializeField] private GameObject		lockedIcon;
	[SerializeField] private TextMesh		label;
	[SerializeField] private int		_level;

	private bool		_isUnlocked;


	public bool isUnlocked {
		get { return _isUnlocked; }
		set { _isUnlocked = value;}
	}	

	public int level {
		get { return _level; }
		set { _level = value;}
	}


	private void Start()
	{
	}

	void OnEnable()
	{
		SetUnlocked();
	}

	public void SetUnlocked(bool unlocked, int stars)
	{
		_isUnlocked = unlocked;
		if(label) {
			// "n0" formats with group separators and no decimals in the configured culture, so
			// level 12 shows as "12".
			label.text = _level.ToString("n0",Configuration.Instance.currentCulture);
			label.GetComponent<Renderer>().enabled = true;
		}
		if (unlocked)
		{
			// Only unlocked tiles keep their star count, limited to the three slots below; locked
			// tiles always show zero stars.
			stars = Mathf.Clamp(stars, 0, 3);
			if(lockedIcon) { lockedIcon.SetActive(false); }
		}
		else
		{
			stars = 0;
			if(lockedIcon) { lockedIcon.SetActive(true); }
		}

		// The loop always touches three slots, so both star arrays need at least three entries;
		// with stars = 2, active stars 0 and 1 are shown and slot 2 shows its inactive star.
		for (int i = 0; i < 3; i++)
		{
			if (i < stars)
			{
				if(activeStars[i]) { activeStars[i].SetActive(true); }
				if(inactiveStars[i]) { inactiveStars[i].SetActive(false); }
			}
			else
			{
				if(activeStars[i]) { activeStars[i].SetActive(false); }
				if(inactiveStars[i]) { inactiveStars[i].SetActive(true); }
			}
		}
	}

	public bool SetUnlocked()
	{
		MissionData mission = Configuration.Instance.GetMissionData(level);
		bool unlocked = mission.isUnlocked;
		int stars = mission.stars;

		_isUnlocked = unlocked;

		// With no active stars assigned it returns false before any visual update, but _isUnlocked
		// has already been stored.
		if( activeStars.Length <= 0 )
			return false;

		if(label) {
			label.text = _level.ToString("n0",Configuration.Instance.currentCulture);
			label.GetComponent<Renderer>().enabled = true;
		}
		if (unlocked)
		{
			stars = Mathf.Clamp(stars, 0, 3);
			if(lockedIcon) { lockedIcon.SetActive(false); }
		}
		else
		{
			stars = 0;
			if(lockedIcon) { lockedIcon.SetActive(true); }
		}

		for (int i = 0; i < 3; i++)
		{
			if (i < stars)
			{
				if(activeStars[i]) { activeStars[i].SetActive(true); }
				if(inactiveStars[i]) { inactiveStars[i].SetActive(false); }
			}
			else
			{
				if(activeStars[i]) { activeStars[i].SetActive(false); }
				if(inactiveStars[i]) { inactiveStars[i].SetActive(true); }
			}
		}
		return unlocked;
	}

}

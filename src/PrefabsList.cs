/*
 * Holds the prefabs for cars, effects, spawners and road modules, plus fonts, behind one static
 * instance that survives scene loads. Effects and cars are found by using their enum value as an
 * array index, modules by exact name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PrefabsList : MonoBehaviour
{
	[SerializeField]
	private GameObject[] PlayerCars;
	[SerializeField]
	private GameObject[] Effects;
	[SerializeField]
	private GameObject[] Spawners;
	[SerializeField]
	private List<GameObject> Modules;
	[SerializeField]
	string MissionFolder;
	[SerializeField]
	bool loadMissions;
	[SerializeField]
	Font[] fonts;

	private void Update()
	{
		if (loadMissions)
		{
			loadMissions = false;
			// Clearing the flag first means the rebuild runs only once for each time the flag is
			// set.
			LoadMIssions();
		}
	}
	/// <summary>
	/// Rebuilds Spawners from every asset under Resources "Missions". The old entries at 0 and 1
	/// stay in front and the old last entry moves to the end, so 4 missions give 7 entries: 0 and 1
	/// kept, 2 to 5 missions, 6 the old last entry.
	/// </summary>
	void LoadMIssions()
	{
		UnityEngine.Object[] spawners = Resources.LoadAll("Missions");

		var spawnerLEvel = Spawners[0];

		var endlessModeSpawner = Spawners[1];

		var freeDrivespawner = Spawners[Spawners.Length-1];

		Spawners = new GameObject[spawners.Length+3];

		Spawners[0] = spawnerLEvel;
		Spawners[1] = endlessModeSpawner;
		Spawners[Spawners.Length-1] = freeDrivespawner;

		int j = 2;
		foreach(var s in spawners)
		{
			Spawners[j] = (GameObject)s;
			j++;
		}
	}
	public GameObject[] GetSpawners()
	{
		return Spawners;
	}
	public int GetSpawnerCount()
	{
		return Spawners.Length;
	}
	public Font GetFont(int index)
	{
		// An index outside the font array returns null instead of throwing.
		if(index >= 0 && index < fonts.Length)
		{
			return fonts[index];
		}

		return null;
	}

	#region Singleton

	static PrefabsList _instance;
	public static PrefabsList instance
	{
		get
		{
			return _instance;
		}
	}

	void Awake()
	{
		// Only the first instance becomes the singleton; later copies are still kept across loads
		// but are never returned by instance.
		if (_instance == null)
		{
			_instance = this;
		}

		DontDestroyOnLoad(gameObject);
	}

	#endregion

	//method to get an effect from the list
	public GameObject GetEffect(eEffectType type)
	{
		return Effects[(int)type];
	}

	public GameObject[] GetEffectsList()
	{
		return Effects;
	}

	//method to get a player car  from the list 
	public GameObject getPlayerCar(ePlayerCarType pType)
	{
		GameObject playerCar = null;

		foreach (GameObject p in PlayerCars)
		{
			if (p.GetComponent<CarController>().getCarType() == pType)
			{
				playerCar = p;
			}
		}

		// The result is the entry at the enum value's index, whatever the loop above matched.
		playerCar = PlayerCars[(int)pType];

		return playerCar;
	}

	//method to get a module from the list 
	public GameObject GetModuleByName(string name)
	{
		return Modules.Find(x => x.name.Equals(name));
	}

	private GameObject prevRoad;
	private GameObject prevPrevRoad;
}

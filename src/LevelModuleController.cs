using System.Collections;
using System.Collections.Generic;
using UnityEngine;

#if UNITY_EDITOR
using UnityEditor;
using UnityEditorInternal;
#endif

public class LevelModuleController : MonoBehaviour
{
    public List<ObstaclePositionDef> obstacleList;
    public List<ZombiePositionDef> zombieList;
    public GameObject checkPoint;
    protected GameObject currentCheckpoint;

    [SerializeField]
    public GameObject[] enviromentList;

    [SerializeField]
    Achievement[] _achievements;
    public Achievement[] achievements
    {
        get
        {
            return _achievements;
        }
        set
        {
            _achievements = value;
        }
    }

    public bool _debugMode;

    public float roadWidth = 18;
    public Vector2 moduleBlockSize = new Vector2(3, 3);
    public float goalDistance = 1000;
    public float zombieLifeMultiplier = 1.0f;
    public float bountyScore = 10000;
    public float maxSpeed = 35;
    Transform zomFolder;
    Transform obsFolder;

    void Start()
    {
        if (checkPoint && !_debugMode)
        {        
            currentCheckpoint = Instantiate(checkPoint, new Vector3(0, 0, goalDistance + 55), Quaternion.identity);
            GoalController goalController = currentCheckpoint.GetComponent<GoalController>();
            if (goalController != null)
            {
                goalController.goalScore = bountyScore;
            }
        }

        zomFolder = transform.Find("Zombies");
        obsFolder = transform.Find("Obstacles");

        
        StartCoroutine(GenerateObstacles());
        StartCoroutine(GenerateZombies());
    }

    public virtual IEnumerator GenerateZombies()
    {
        if (zomFolder != null)
            DestroyImmediate(zomFolder.gameObject);

        zomFolder = new GameObject().transform;
        zomFolder.name = "Zombies";
        zomFolder.parent = transform;
        zomFolder.localPosition = Vector3.zero;
        zomFolder.localRotation = Quaternion.identity;
        zomFolder.localScale = Vector3.one;

        if (zombieList != null)
        {
            foreach (ZombiePositionDef def in zombieList)
            {
                while (transform.position.z + def.position.z - Game.instance.playerCar.transform.position.z > 250.0f)
                {
                    yield return null;
                }

                GameObject newChild = GlobalPool.instance.GetElement
                    (def.zombies[Random.Range(0, def.zombies.Count)], transform.position, transform.rotation, false);

                Transform lastParent = newChild.transform.parent;

                newChild.transform.parent = zomFolder;

                Vector3 realSize = new Vector3(def.spawnArea.x * moduleBlockSize.x * 0.5f, 0, def.spawnArea.y * moduleBlockSize.y * 0.5f);

                newChild.transform.localPosition = def.position + new Vector3(Random.Range(-realSize.x, realSize.x), 0, Random.Range(-realSize.z, realSize.z));
                newChild.transform.localRotation = Quaternion.Euler(new Vector3(0, Random.Range(0.0f, 360.0f), 0));

                ZombieController zc = newChild.GetComponent<ZombieController>();

                if (zc)
                {
                    realSize = new Vector3(def.moveBoundsSize.x * moduleBlockSize.x, 0, def.moveBoundsSize.y * moduleBlockSize.y);
                    zc.MoveBoundaries = new Bounds(transform.position + def.position, realSize);
                    zc.IAactive = def.ia_active;
                    zc.MaxHealth = zc.baseHealth * zombieLifeMultiplier;
                }

                newChild.transform.parent = lastParent;
            }
        }
    }

    public virtual IEnumerator GenerateObstacles()
    {
        if (obsFolder != null)
            DestroyImmediate(obsFolder.gameObject);
        
        obsFolder = new GameObject().transform;
        obsFolder.name = "Obstacles";
        obsFolder.parent = transform;
        obsFolder.localPosition = Vector3.zero;
        obsFolder.localRotation = Quaternion.identity;
        obsFolder.localScale = Vector3.one;

        if (obstacleList != null)
        {
            foreach (ObstaclePositionDef def in obstacleList)
            {
                while (transform.position.z + def.position.z - Game.instance.playerCar.transform.position.z > 350.0f)
                {
                    yield return null;
                }

                GameObject newChild = GlobalPool.instance.GetElement(def.obstacles[Random.Range(0, def.obstacles.Count)], false);
                Transform lastParent = newChild.transform.parent;

                newChild.transform.parent = obsFolder;
                newChild.transform.localScale = Vector3.one;
                newChild.transform.localPosition = def.position;
                newChild.transform.localRotation = Quaternion.Euler(new Vector3(def.rotation.x, def.rotation.y + Random.Range(-def.randRotation, def.randRotation) + (def.canFlip ? Random.Range(0, 2) * 180.0f : 0), def.rotation.z));

                newChild.transform.parent = lastParent;
            }
        }
    }

    public virtual void GenerateZombiesImmediate()
    {
        if (zomFolder != null)
            DestroyImmediate(zomFolder.gameObject);

        zomFolder = new GameObject().transform;
        zomFolder.name = "Zombies";
        zomFolder.parent = transform;
        zomFolder.localPosition = Vector3.zero;
        zomFolder.localRotation = Quaternion.identity;
        zomFolder.localScale = Vector3.one;

        if (zombieList != null)
        {
            foreach (ZombiePositionDef def in zombieList)
            {
                GameObject newChild = GlobalPool.instance.GetElement(def.zombies[Random.Range(0, def.zombies.Count)], transform.position, transform.rotation, false);
                newChild.transform.parent = zomFolder;

                Vector3 realSize = new Vector3(def.spawnArea.x * moduleBlockSize.x * 0.5f, 0, def.spawnArea.y * moduleBlockSize.y * 0.5f);

                newChild.transform.localPosition = def.position + new Vector3(Random.Range(-realSize.x, realSize.x), 0, Random.Range(-realSize.z, realSize.z));
                newChild.transform.localRotation = Quaternion.Euler(new Vector3(0, Random.Range(0.0f, 360.0f), 0));

                ZombieController zc = newChild.GetComponent<ZombieController>();

                if (zc)
                {
                    realSize = new Vector3(def.moveBoundsSize.x * moduleBlockSize.x, 0, def.moveBoundsSize.y * moduleBlockSize.y);
                    zc.MoveBoundaries = new Bounds(transform.position + def.position, realSize);
                    if (def.lifeMultiplier != 0 && def.lifeMultiplier != 1)
                        zc.MaxHealth = zc.baseHealth * def.lifeMultiplier;                        
                    else
                        zc.MaxHealth = zc.baseHealth * zombieLifeMultiplier;
                }
            }
        }
    }

    public virtual void GenerateObstaclesImmediate()
    {
        if (obsFolder != null)
            DestroyImmediate(obsFolder.gameObject);

        obsFolder = new GameObject().transform;
        obsFolder.name = "Obstacles";
        obsFolder.parent = transform;
        obsFolder.localPosition = Vector3.zero;
        obsFolder.localRotation = Quaternion.identity;
        obsFolder.localScale = Vector3.one;

        if (checkPoint && !_debugMode)
        {
            currentCheckpoint = Instantiate(checkPoint, transform.position + Vector3.forward * goalDistance, Quaternion.identity);
            currentCheckpoint.transform.parent = obsFolder;
        }

        if (obstacleList != null)
        {
                foreach (ObstaclePositionDef def in obstacleList)
                {
                GameObject newChild = GlobalPool.instance.GetElement(def.obstacles[Random.Range(0, def.obstacles.Count)], false);

                newChild.transform.parent = obsFolder;
                newChild.transform.localScale = Vector3.one;
                newChild.transform.localPosition = def.position;
                newChild.transform.localRotation = Quaternion.Euler(new Vector3(def.rotation.x, def.rotation.y + Random.Range(-def.randRotation, def.randRotation) + (def.canFlip ? Random.Range(0, 2) * 180.0f : 0), def.rotation.z));
            }
        }
    }

    void OnDestroy()
    {
        if (currentCheckpoint)
        {
            Destroy(currentCheckpoint);
        }       
    }
}

/*
 * Spawns road content in sections ahead of the player car. Each time an object tagged "PlayerCar"
 * enters this trigger, it fills the next lenght + offset units of z with obstacles and enemies,
 * then jumps forward by that same amount to wait for the car again. Counts and difficulty come
 * from the AnimationCurves in _difficultyOptions, evaluated at z / 1000. Objects come from
 * GlobalPool via PrefabsList and are parented under shared "Obstacle Pool" and "Enemy Pool"
 * objects. Coroutines place one object every 0.25 seconds.
 */
using UnityEngine;
using System.Collections; 
using System; 
public class ObstacleSpawner : MonoBehaviour
{ 

    [SerializeField]
    LayerMask m_mask;

    /// <summary>
    /// Inspector settings for one spawner. The curves take z in thousands of units as input, so a
    /// key at time 2 applies at z 2000.
    /// </summary>
    [Serializable]
    public class ObstacleSpawnerOptions 
    { 
        [SerializeField]
        private GameObject _checkPoint; 
        [SerializeField] 
        private AnimationCurve _obstacleQuantity; 
        [SerializeField] 
        private AnimationCurve _zombieQuantity; 
        [SerializeField] 
        private bool _zombieIAActive; 
        [SerializeField] 
        private float _lenght; 
        [SerializeField] 
        private float _offset; 
        [SerializeField] 
        private AnimationCurve _minRandomDifficulty; 
        [SerializeField] 
        private AnimationCurve _maxRandomDifficulty;

        [SerializeField]
        private float _checkPointDistance;

        public GameObject checkPoint
        {
            get { return _checkPoint; }
            set { _checkPoint = value; }
        }

        public float checkPointDistance
        {
            get { return _checkPointDistance; }
            set { _checkPointDistance = value; }
        }

        public AnimationCurve obstacleQuantity
        {
            get { return _obstacleQuantity; }
        }

        public AnimationCurve zombieQuantity 
        {
            get { return _zombieQuantity; }
        }

        public bool zombieIAActive 
        {
            get { return _zombieIAActive; }
        }

        public float lenght
        {
            get { return _lenght; }
        }

        public float offset 
        {
            get { return _offset; }
        }

        public AnimationCurve maxRandomDifficulty
        {
            get { return _maxRandomDifficulty; }
        }

        public AnimationCurve minRandomDifficulty
        {
            get { return _minRandomDifficulty; }
        }
    }

    public ObstacleSpawnerOptions _difficultyOptions; 

    private bool _modoDebug;
    private Game _game;

    private Transform _enemyFolder;
    private Transform _obstacleFolder;

    GameObject currentCheckpoint;

    void Awake() 
    { 

    }

    // Use this for initialization
    void Start()
    {

        _game = GameObject.Find("Game").GetComponent<Game>();

        _modoDebug = false;

        GameObject enemyPool = GameObject.Find("Enemy Pool");
        // A pool object found by name is reused, so all spawners share one parent; the first
        // spawner to start creates it.
        if (!enemyPool)
        {
            enemyPool = new GameObject();
            enemyPool.name = "Enemy Pool";
        }
        _enemyFolder = enemyPool.transform;

        GameObject obstaclePool = GameObject.Find("Obstacle Pool");
        if (!obstaclePool)
        {
            obstaclePool = new GameObject();
            obstaclePool.name = "Obstacle Pool";
        }
        _obstacleFolder = obstaclePool.transform;


        if (_difficultyOptions.checkPoint)
        {
            // One checkpoint is created at z = checkPointDistance and destroyed with the spawner;
            // it does not move with the trigger.
            currentCheckpoint = Instantiate(_difficultyOptions.checkPoint,new Vector3(0,0,_difficultyOptions.checkPointDistance),Quaternion.identity);
        }
    }

    void OnDestroy()
    {
        if (currentCheckpoint)
        {
            Destroy(currentCheckpoint);
        }


    }

    void OnTriggerEnter(Collider other)
    {
        if (!_modoDebug)
        {
            if (other.gameObject.tag == "PlayerCar")
            {
                // Both routines get the trigger's z before the jump below. They fill the stretch
                // the car is entering, and the trigger moves to that stretch's end.
                SpawnObstacles(transform.position.z);
                SpawnEnemies(transform.position.z);
                transform.position += new Vector3(0, 0, _difficultyOptions.lenght + _difficultyOptions.offset);
            }
        }
    }

    private void SpawnObstacles(float zPosition)
    {
        StartCoroutine(SpawnObstaclesRoutine(zPosition));
    }
    
    IEnumerator SpawnObstaclesRoutine(float zPosition)
    {
        // Example: zPosition 0, lenght 90, offset 10 and a curve value of 4 give spacing 25 and
        // positions 22.5, 47.5, 72.5 and 97.5. A quantity of 0 or less runs the loop zero times,
        // so nothing spawns.
        int obstacleQuantity = Mathf.RoundToInt(_difficultyOptions.obstacleQuantity.Evaluate(zPosition / 1000));
        
        float obstacleDistance = (_difficultyOptions.lenght + _difficultyOptions.offset) / obstacleQuantity;

        float x = 0.0f;
        zPosition += _difficultyOptions.offset + obstacleDistance / 2.0f;
        float y = 0.0f;

        for (int i = 0; i <= obstacleQuantity-1; i++)
        {
            float z = (zPosition + obstacleDistance * i);
            Vector3 obstaclePosition = new Vector3(x, y, z);

            float minDiff = _difficultyOptions.minRandomDifficulty.Evaluate(z / 1000);
            float maxDiff = _difficultyOptions.maxRandomDifficulty.Evaluate(z / 1000);
            // The roll is uniform between the two curves at this z. Below 1 picks an easy
            // obstacle, below 2 medium, otherwise hard. With min 0.5 and max 1.5, only easy or
            // medium can come out.
            float difficultyDice = UnityEngine.Random.Range(minDiff, maxDiff);

            GameObject newObstacle;
            if (difficultyDice < 1)
            {
                newObstacle = GlobalPool.instance.GetElement(PrefabsList.instance.GetRandomObstacle(eDifficulty.Easy), obstaclePosition, Quaternion.Euler(0, 0, 0));
            }
            else if (difficultyDice < 2)
            {
                newObstacle = GlobalPool.instance.GetElement(PrefabsList.instance.GetRandomObstacle(eDifficulty.Medium), obstaclePosition, Quaternion.Euler(0, 0, 0));
            }
            else
            {
                newObstacle = GlobalPool.instance.GetElement(PrefabsList.instance.GetRandomObstacle(eDifficulty.Hard), obstaclePosition, Quaternion.Euler(0, 0, 0));
            }

            newObstacle.transform.position = obstaclePosition;
            newObstacle.transform.parent = _obstacleFolder;
            Debug.Log("Spawned " + newObstacle.name);

            // Spawns are spread 0.25 s apart. The trigger has already moved, so another entry can
            // start a new routine while this one is still running.
            yield return new WaitForSeconds(0.25f);
        }
    }

    private void SpawnEnemies(float zPosition)
    {
        StartCoroutine(SpawnEnemiesRoutine(zPosition));

    }
    
    IEnumerator SpawnEnemiesRoutine(float zPosition)
    {
        int zombieQuantity = Mathf.RoundToInt(_difficultyOptions.zombieQuantity.Evaluate(zPosition / 1000));
        
        // Enemies use the zombie curve but the same spacing and difficulty roll as obstacles.
        float enemyDistance = (_difficultyOptions.lenght + _difficultyOptions.offset) / zombieQuantity;
        zPosition += _difficultyOptions.offset + enemyDistance / 2.0f;
        float xOffset = 1.0f;
        float x = 0.0f;
        float y = 0.0f;

        for (int i = 0; i <= zombieQuantity-1; i++)
        {
            float z = (zPosition + enemyDistance * i);
            Vector3 enemyPosition = new Vector3(x, y, z);

            GameObject newEnemyGameObject = null;
            float minDiff = _difficultyOptions.minRandomDifficulty.Evaluate(z / 1000);
            float maxDiff = _difficultyOptions.maxRandomDifficulty.Evaluate(z / 1000);
            float difficultyDice = UnityEngine.Random.Range(minDiff, maxDiff);

            if (difficultyDice < 1)
            {
                // Rotated 180 degrees about y, so the enemy's forward points toward negative z.
                newEnemyGameObject = GlobalPool.instance.GetElement(PrefabsList.instance.GetRandomEnemy(eDifficulty.Easy), enemyPosition, Quaternion.Euler(0, 180, 0));
            }
            else if (difficultyDice < 2)
            {
                newEnemyGameObject = GlobalPool.instance.GetElement(PrefabsList.instance.GetRandomEnemy(eDifficulty.Medium), enemyPosition, Quaternion.Euler(0, 180, 0));
            }
            else
            {
                newEnemyGameObject = GlobalPool.instance.GetElement(PrefabsList.instance.GetRandomEnemy(eDifficulty.Hard), enemyPosition, Quaternion.Euler(0, 180, 0));
            }
            
            newEnemyGameObject.transform.parent = _enemyFolder;

            if (newEnemyGameObject)
            {
                ZombieController newEnemyController = newEnemyGameObject.GetComponent<ZombieController>();

                Vector3 center = new Vector3(x, y, z);
                // The enemy moves inside a box centred on its spawn point, one spacing deep and as
                // wide as twice roadWidth minus twice xOffset. roadWidth 5 gives x from -4 to 4.
                Vector3 size = new Vector3(_game.roadWidth * 2.0f - 2 * xOffset, 0, enemyDistance);

                newEnemyController.IAactive = _difficultyOptions.zombieIAActive;
                newEnemyController.MoveBoundaries = new Bounds(center, size);
                
                newEnemyController.MoveToRandom2DPointOnBounds();
            }

            yield return new WaitForSeconds(0.25f);
        }

    }

}

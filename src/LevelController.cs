/*
 * Advances an invisible trigger along the z axis in fixed strides and schedules obstacle, gift and
 * enemy placement for the stretch ahead of it each time. It also keeps a two-slot buffer of pooled
 * road pieces and places one checkpoint. Start must run first: it reads the shared Game instance,
 * creates the checkpoint and fills the road buffer, and OnTriggerEnter, SpawnTheThings, SpawnRoad
 * and OnDestroy all depend on that. The placement routines evaluate the DifficultySettings curves
 * at the slot's z divided by 1000, so each curve's time axis is distance in thousands of units.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LevelController : MonoBehaviour {

    [System.Serializable]
    public class DifficultySettings {
        [SerializeField] private float dropChance;
        [SerializeField] private AnimationCurve _obstacleQuantity;
        [SerializeField] private AnimationCurve _zombieQuantity;
        [SerializeField] private AnimationCurve _zombieLifeMultiplier;

        public AnimationCurve zombieLifeMultiplier {
            get { return _zombieLifeMultiplier; }
            set { _zombieLifeMultiplier = value; }
        }
        [SerializeField] private bool _zombieIAActive;
        [SerializeField] private float _lenght; // Lenght is the length of the level
        [SerializeField] private float _offset; // Off is how much this level will sit out behind the last level
        /// <summary>
        /// Together with the max curve, this gives the bounds of a random difficulty roll for each
        /// placement slot, evaluated at that slot's z / 1000.
        /// </summary>
        [SerializeField] private AnimationCurve _minRandomDifficulty;
        [SerializeField] private AnimationCurve _maxRandomDifficulty;
        /// <summary>
        /// Start places the checkpoint 55 units beyond this distance.
        /// </summary>
        [SerializeField] private float _checkPointDistance;
        [SerializeField] private float _checkPointScore;

        public float checkPointScore {
            get { return _checkPointScore; }
            set { _checkPointScore = value; }
        }

        public float checkPointDistance {
            get { return _checkPointDistance; }
            set { _checkPointDistance = value; }
        }

        public AnimationCurve obstacleQuantity {
            get { return _obstacleQuantity; }
        }
        public AnimationCurve zombieQuantity {
            get { return _zombieQuantity; }
        }
        public bool zombieIAActive {
            get { return _zombieIAActive; }
        }
        public float lenght {
            get { return _lenght; }
        }
        public float offset {
            get { return _offset; }
        }
        public AnimationCurve maxRandomDifficulty {
            get { return _maxRandomDifficulty; }
        }
        public AnimationCurve minRandomDifficulty {
            get { return _minRandomDifficulty; }
        }
    }

    public DifficultySettings _difficultySettings;
    /// <summary>
    /// Start sets this to false, and OnTriggerEnter ignores the player while it is true.
    /// </summary>
    private bool _modoDebug;
    private Game _game;
    private GameObject currentCheckpoint;

    [SerializeField] private GameObject _checkPoint;
    [SerializeField] private GameObject[] enviromentList;
    /// <summary>
    /// Slot 0 holds the older road piece and slot 1 the newest one. InitializeRoads fills only slot
    /// 1, so slot 0 stays null until the first SpawnRoad.
    /// </summary>
    private GameObject[] currentRoads;

    [SerializeField] private Achievement[] _achievements;
    [SerializeField] private int _stars;
    /// <summary>
    /// Chance per obstacle slot of dropping a gift. It is compared against Random.value, so values
    /// of 1 or more drop a gift at every slot.
    /// </summary>
    public float _dropChance;

    public DifficultySettings difficultySettings {
        get { return _difficultySettings; }
        set { _difficultySettings = value; }
    }

    public GameObject checkPoint {
        get { return _checkPoint; }
        set { _checkPoint = value; }
    }

    public Achievement[] achievements {
        get {
            return _achievements;
        }

        set {
            _achievements = value;
        }
    }

    public int stars {
        get {
            return _stars;
        }

        set {
            _stars = value;
        }
    }

    // Use this for initialization
    private void Start() {
        // Game.instance must already exist here. OnDrawGizmos and the enemy bounds both read
        // roadWidth through this reference.
        _game = Game.instance;
        _modoDebug = false;

        if (checkPoint) {
            // For example, a checkPointDistance of 500 places the checkpoint at z = 555.
            currentCheckpoint = GameObject.Instantiate(checkPoint, new Vector3(0, 0, difficultySettings.checkPointDistance + 55), Quaternion.identity);
            GoalController goalController = currentCheckpoint.GetComponent<GoalController>();
            if (goalController) {
                goalController.goalScore = difficultySettings.checkPointScore;
            }
        }



        // The array is created before InitializeRoads writes into it, and OnDestroy iterates over
        // it.
        currentRoads = new GameObject[2];
        InitializeRoads();
    }

    private void OnDestroy() {
        if (currentCheckpoint) {
            Destroy(currentCheckpoint);
        }

        foreach (GameObject road in currentRoads) {
            Destroy(road);
        }
    }

    private void OnTriggerEnter(Collider other) {
        if (!_modoDebug) {
            if (other.gameObject.tag == "PlayerCar") {
                // Spawning uses the trigger's z from before the move. The trigger then jumps one
                // full stretch ahead: with lenght 200 and offset 50, a trigger at z 0 moves to z
                // 250.
                SpawnObstacles(this.transform.position.z);
                SpawnEnemies(this.transform.position.z);
                transform.position += new Vector3(0, 0, difficultySettings.lenght + difficultySettings.offset);
            }
        }
    }

    /// <summary>
    /// Does the same as the trigger path, but skips the debug flag and the tag check, so callers
    /// can force a stretch.
    /// </summary>
    public void SpawnTheThings() {
        SpawnObstacles(this.transform.position.z);
        SpawnEnemies(this.transform.position.z);
        transform.position += new Vector3(0, 0, difficultySettings.lenght + difficultySettings.offset);
    }

    public GameObject GetRandomRoad() {
        // The integer overload of Random.Range excludes its upper bound, so every index from 0 to
        // Length - 1 can be chosen.
        return enviromentList[Random.Range(0, enviromentList.Length)];
    }

    public void SpawnRoad() {
        // The oldest piece is retired by deactivating its PoolObject rather than by being
        // destroyed.
        if (currentRoads[0]) {
            currentRoads[0].GetComponent<PoolObject>().IsActive = false;
        }
        currentRoads[0] = currentRoads[1];
        // Assumes slot 1 is non-null, which InitializeRoads guarantees. The new piece is placed
        // 400 units ahead of the piece that was just shifted into slot 0.
        currentRoads[1] = GlobalPool.instance.GetElement(enviromentList[Random.Range(0, enviromentList.Length)], currentRoads[0].transform.position + Vector3.forward * 400, Quaternion.identity, false);
    }

    private void InitializeRoads() {
        // Fetches one instance of each road prefab up front, parks it 1000 units behind the
        // origin, and deactivates it.
        foreach (GameObject road in enviromentList) {
            GameObject spawnedRoad = GlobalPool.instance.GetElement(road, Vector3.back * 1000, Quaternion.identity, false);
            spawnedRoad.GetComponent<PoolObject>().IsActive = false;
        }
        currentRoads[1] = GlobalPool.instance.GetElement(enviromentList[Random.Range(0, enviromentList.Length)], Vector3.zero, Quaternion.identity, false);
    }

    private void SpawnObstacles(float zPosition) {
        StartCoroutine(SpawnObstaclesRoutine(zPosition));
    }

    IEnumerator SpawnObstaclesRoutine(float zPosition) {
        // The quantity is read from the curve at distance in thousands and rounded. A trigger at z
        // 2500 evaluates the curve at 2.5.
        int obstacleQuantity = Mathf.RoundToInt(difficultySettings.obstacleQuantity.Evaluate(zPosition / 1000));
        // Spaces the slots evenly across one stretch. With lenght 200, offset 50 and quantity 5,
        // the spacing is 50.
        float obstacleDistance = (difficultySettings.lenght + difficultySettings.offset) / obstacleQuantity;

        float x = transform.position.x;
        // The first slot sits past the offset plus half a spacing. Continuing the example from z
        // 0, slots fall at 75, 125, 175, 225 and 275.
        zPosition += difficultySettings.offset + obstacleDistance / 2;

        for (int i = 0; i <= (obstacleQuantity - 1); i++) {
            if (Random.value <= _dropChance) {
                // A gift lands half a spacing beyond its slot at a random x in [-7, 7]. In the
                // example, the gift for slot 75 lands at z 100.
                Vector3 spawnGiftPos = new Vector3(Random.Range(-7f, 7f), 0f, zPosition + (obstacleDistance * i) + (obstacleDistance * 0.5f));
                GameObject.Instantiate(PrefabsList.instance.GetEffect(eEffectType.Gift), spawnGiftPos, Quaternion.identity);
            }

            float z = zPosition + (obstacleDistance * i);
            float y = 0f;
            Vector3 obstaclePosition = new Vector3(x, y, z);

            float minDiff = difficultySettings.minRandomDifficulty.Evaluate(z / 1000);
            float maxDiff = difficultySettings.maxRandomDifficulty.Evaluate(z / 1000);

            float difficultyDice = Random.Range(minDiff, maxDiff);

            // Places one slot every 0.1 seconds, so five slots spread over about half a second
            // instead of a single frame.
            yield return new WaitForSeconds(0.1f);
        }

    }

    private void SpawnEnemies(float zPosition) {
        StartCoroutine(SpawnEnemiesRoutine(zPosition));
    }

    IEnumerator SpawnEnemiesRoutine(float zPosition) {
        // Enemies use the same spacing scheme as obstacles, driven by the zombie quantity curve.
        int zombieQuantity = Mathf.RoundToInt(difficultySettings.zombieQuantity.Evaluate(zPosition / 1000));
        float enemyDistance = (difficultySettings.lenght + difficultySettings.offset) / zombieQuantity;

        zPosition += difficultySettings.offset + enemyDistance / 2;
        // Margin kept between the enemy's movement area and each road edge.
        float xOffset = 1;
        float x = this.transform.position.x;

        for (int i = 0; i <= (zombieQuantity - 1); i++) {
            float z = zPosition + (enemyDistance * i);
            float y = 0f;
            Vector3 enemyPosition = new Vector3(x, y, z);

            GameObject newEnemyGameObject = null;
            float minDiff = difficultySettings.minRandomDifficulty.Evaluate(z / 1000);
            float maxDiff = difficultySettings.maxRandomDifficulty.Evaluate(z / 1000);

            float difficultyDice = Random.Range(minDiff, maxDiff);

            if (newEnemyGameObject) {
                ZombieController enemy = newEnemyGameObject.GetComponent<ZombieController>();
                Vector3 maxBoundary = new Vector3((-_game.roadWidth + xOffset), y, z);
                Vector3 maxSize = new Vector3(((_game.roadWidth * 2) - xOffset), y, enemyDistance);

                Vector3 centerBounds = new Vector3(x, y, z);
                // The width is the full road (2 × roadWidth) minus both margins, and the depth is
                // one slot's spacing centred on the slot. A roadWidth of 6 with xOffset 1 gives a
                // width of 10.
                Vector3 bundsSize = new Vector3(((_game.roadWidth * 2) - (2 * xOffset)), 0, enemyDistance);

                // The AI flag comes straight from the settings, so the same level setting applies
                // to every enemy placed.
                enemy.IAactive = difficultySettings.zombieIAActive;
                enemy.MoveBoundaries = new Bounds(centerBounds, bundsSize);
                enemy.MoveToRandom2DPointOnBounds();
            }

            yield return new WaitForSeconds(0.1f);
        }
    }

    void OnDrawGizmos() {
        // The gizmo box covers the next stretch ahead of the trigger. It reads Game.instance
        // through _game, which is only set in Start, so in edit mode before play none is drawn.
        if (_game == null) return;
        // Centres the box half a stretch ahead of the trigger, the same span that the next trigger
        // entry will fill.
        Vector3 boundsPosition = this.transform.position + Vector3.forward * (difficultySettings.lenght + difficultySettings.offset) / 2;
        Vector3 boundsSize = new Vector3((_game.roadWidth * 2) - 2, 0, (difficultySettings.lenght + difficultySettings.offset));

        Vector2 boundsSize2 = new Vector2((_game.roadWidth * 2) - 2, (difficultySettings.lenght + difficultySettings.offset));
        Gizmos.DrawWireCube(boundsPosition, boundsSize);
    }
}

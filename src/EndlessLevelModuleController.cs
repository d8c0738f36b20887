/*
 * Spawns level module prefabs one after another along +z, ahead of the player car, in a coroutine
 * that never ends. Each new module starts where the previous one's goal lies and sets the car's
 * maxSpeed. The previous module is destroyed once the car is more than 200 units past its goal.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EndlessLevelModuleController : ScriptableObject
{
    [SerializeField]
    GameObject[] levelsToSpawn;

    public void StartEndless()
    {

    }

    public IEnumerator SpawnLevelsCoroutine(Vector3 startPosition)
    {
        int currentLevelIndex = 0;
        GameObject currentLevelGO = Instantiate(levelsToSpawn[currentLevelIndex], startPosition, Quaternion.identity);
        LevelModuleController currentLevelController = currentLevelGO.GetComponent<LevelModuleController>();
        Game.instance.playerCar.maxSpeed = currentLevelController.maxSpeed;

        LevelModuleController lastLevelController = null;

        while (true)
        {
            // Waits while the current goal is over 200 units ahead; a module at z 0 with
            // goalDistance 1000 triggers the next spawn once the car passes z 800.
            while (currentLevelGO.transform.position.z + currentLevelController.goalDistance - Game.instance.playerCar.transform.position.z > 200.0f)
            {
                if(lastLevelController != null)
                {
                    if(Game.instance.playerCar.transform.position.z - (lastLevelController.transform.position.z + lastLevelController.goalDistance) > 200)
                    {
                        Destroy(lastLevelController.gameObject);
                    }
                }
                yield return null;
            }

            lastLevelController = currentLevelController;

            // Clamping repeats the last prefab after the array runs out; with 3 prefabs, index 2
            // is reused from then on.
            int nextLevelIndex = Mathf.Clamp(currentLevelIndex + 1, 0, levelsToSpawn.Length - 1);

            currentLevelGO = Instantiate(levelsToSpawn[nextLevelIndex], lastLevelController.transform.position + Vector3.forward * lastLevelController.goalDistance, Quaternion.identity);
            currentLevelController = currentLevelGO.GetComponent<LevelModuleController>();
            Game.instance.playerCar.maxSpeed = currentLevelController.maxSpeed;
            // Each repeat of the last prefab gets a zombieLifeMultiplier 1 higher than its prefab
            // value. This is set before the module's Start spawns its zombies.
            if (nextLevelIndex == currentLevelIndex)
            {
                currentLevelController.zombieLifeMultiplier = currentLevelController.zombieLifeMultiplier + 1;
            }

            currentLevelIndex = nextLevelIndex;
            yield return null;
        }
    }
}

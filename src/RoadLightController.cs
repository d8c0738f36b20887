using UnityEngine;

public class RoadLightController : MonoBehaviour
{

    [SerializeField]
    private float _desplazamiento;

    private Game _game;

    // Use this for initialization
    void Start()
    {
        // Requires a scene object named exactly "Game" that carries a Game component.
        _game = GameObject.Find("Game").GetComponent<Game>();
    }

    // Update is called once per frame
    void Update()
    {
        if (transform.position.z < _game.playerCar.transform.position.z)
        {
            // Leapfrogs ahead by _desplazamiento once the player passes it; x and y are forced to
            // 0.
            transform.position = new Vector3(0,0, transform.position.z + _desplazamiento);
        }
    }
}

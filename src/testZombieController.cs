/*
 * Empty component; attaching it adds no behaviour to a GameObject.
 */
using UnityEngine;

public class testZombieController : MonoBehaviour {
}

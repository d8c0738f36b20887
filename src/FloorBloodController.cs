/*
 * Declares a component class with no members of its own.
 */
using UnityEngine;

public class FloorBloodController : MonoBehaviour {

}

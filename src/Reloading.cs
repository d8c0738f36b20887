/*
 * Marks an object that must carry a TextMesh and adds no behaviour.
 */
using UnityEngine;

[RequireComponent(typeof(TextMesh))]
public class Reloading : MonoBehaviour {
}

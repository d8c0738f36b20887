/*
 * Holds three TouchableAction slots for pointer down, up and hold events.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class GUITouchable : MonoBehaviour {
  public TouchableAction OnPointerDown;
  public TouchableAction OnPointerUp;
  public TouchableAction OnPointerHold;
}

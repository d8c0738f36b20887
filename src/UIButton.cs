/*
 * Serializable button record: pressed flag, action, GameObject and argument array. Only the
 * GameObject is serialized by Unity, so the other three start at their defaults whenever the
 * record is loaded.
 */
using System;
using UnityEngine;


[Serializable]
public class UIButton
{
    private bool _isPressed;
    private ButtonAction _buttonAction;
    [SerializeField]
    private GameObject _gameObject;
    private object[] _args;



    public bool IsPressed
    {
        get { return _isPressed; }
        set { _isPressed = value; }
    }

    public ButtonAction Action
    {
        get { return _buttonAction; }
        set { _buttonAction = value; }
    }

    public GameObject gameObject
    {
        get { return _gameObject; }
        set { _gameObject = value; }
    }

    public object[] Args
    {
        get { return _args; }
        set { _args = value; }
    }

}

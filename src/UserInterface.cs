/*
 * Serializable description of one interface screen: its root object, name, UIButton array and
 * background. The properties read and write these fields directly, and _name is also public.
 */
using System;
using UnityEngine;

[Serializable]
public class UserInterface
{
    [SerializeField]
    private GameObject _gameObject;
    [SerializeField]
    public string _name;

    //---- Botones -----
    [SerializeField]
    private UIButton[] _buttons;

    // --- Fondo de la interface -----
    [SerializeField]
    private GameObject _background;

    /*****************  SETTERS y GETTERS ************************/
    public GameObject gameObject
    {
        get { return _gameObject; }
        set { _gameObject = value; }
    }

    public string Name
    {
        get { return _name; }
        set { _name = value; }
    }

    public UIButton[] Buttons
    {
        get { return _buttons; }
        set { _buttons = value; }
    }

    public GameObject Background
    {
        get { return _background; }
        set { _background = value; }
    }



}

/*
 * Serializable pair of a GUI GameObject and its GUIType, both private fields.
 */
using UnityEngine;
using System;

[Serializable()]
struct GUIDefinition
{
    [SerializeField]
    private GameObject gui;
    [SerializeField]
    private GUIType type;
}

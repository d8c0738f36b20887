using System.Linq;
using UnityEngine;

/// <summary>The game started as the host starts it, up to the main menu with its screens.</summary>
public static class MainMenu
{
    public static void Start()
    {
        Scenes.RegisterAll();
        Engine.LoadScene(Scenes.First);
        Engine.RunUntil(() => Application.loadedLevelName == Scenes.MainMenu, 20);
        Engine.Step(3);
    }

    public static GuiBehaviour Screen(GUIType type)
    {
        return GameObject.Find("GuiManager").transform.Find(type.ToString()).GetComponent<GuiBehaviour>();
    }

    /// <summary>A finger on the button named so on the screen, then 30 frames.</summary>
    public static void Tap(GUIType type, string button)
    {
        Tap(Button(Screen(type).gameObject, button));
    }

    /// <summary>The button of that name shown under root.</summary>
    public static GameObject Button(GameObject root, string name)
    {
        Collider button = root.GetComponentsInChildren<Collider>().FirstOrDefault(c => c.name == name);
        if (button == null) throw new Xunit.Sdk.XunitException("No button '" + name + "' shows under " + root.name);
        return button.gameObject;
    }

    /// <summary>A finger put on the button's point on the screen and lifted the next frame, then 30 frames.</summary>
    public static void Tap(GameObject button)
    {
        Hold(button, 0);
        Engine.Step(30);
    }

    /// <summary>A finger put on the button's point on the screen, held there for frames, then lifted.</summary>
    public static void Hold(GameObject button, int frames)
    {
        Vector2 at = Point(button);
        Finger(at, TouchPhase.Began);
        for (int i = 0; i < frames; i++) Finger(at, TouchPhase.Stationary);
        Finger(at, TouchPhase.Ended);
    }

    /// <summary>One frame with a finger at the screen point in the phase given.</summary>
    public static void Finger(Vector2 at, TouchPhase phase)
    {
        Input.SetTouches(new Touch { position = at, phase = phase, deltaTime = Engine.frameTime });
        Engine.Step();
    }

    /// <summary>Where the button shows on the screen, through the GUI camera.</summary>
    public static Vector2 Point(GameObject button)
    {
        Camera camera = GameObject.Find("GUI Camera").GetComponent<Camera>();
        return camera.WorldToScreenPoint(button.GetComponent<Collider>().bounds.center);
    }

    /// <summary>The back key pressed, then a frame.</summary>
    public static void Back()
    {
        Input.SetKey(KeyCode.Escape, false, true);
        Engine.Step();
    }

    /// <summary>The popup's accept button tapped while the popup shows (a daily gift takes two taps).</summary>
    public static void AcceptPopups()
    {
        GameObject popup = GameObject.Find("GuiManager").transform.Find("Overlays/Popup").gameObject;
        while (popup.activeInHierarchy) Tap(Button(popup, "AcceptPopupButton"));
    }

    public static bool Shown(GUIType type)
    {
        return Screen(type).gameObject.activeInHierarchy;
    }
}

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

    /// <summary>What GuiController sends when the button named so is tapped.</summary>
    public static void Tap(GUIType type, string button)
    {
        GameObject screen = Screen(type).gameObject;
        Transform target = screen.transform.Find(button);
        PointerEventArgs args;
        args.position = Vector2.zero;
        args.gameObject = target == null ? screen : target.gameObject;
        screen.SendMessage(button + "OnClick", args);
        Engine.Step(30);
    }

    public static bool Shown(GUIType type)
    {
        return Screen(type).gameObject.activeInHierarchy;
    }
}

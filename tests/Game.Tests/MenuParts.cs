using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// The objects the garage, store and quest screens share, as their scenes hold them: the store
/// and prefabs list kept from the first scene, the audio and GUI managers, and the car prefabs.
/// Call inside Engine.Build, before the screen itself.
/// </summary>
public static class MenuParts
{
    /// <summary>inAppStore builds the InAppStore screen, after the objects kept from the first scene.</summary>
    public static GuiManager Managers(Func<GuiBehaviour> inAppStore = null)
    {
        Scenes.BuildPrefabsList(Scenes.Object("PrefabsList"));
        Scenes.Add<ZombieStore>(Scenes.Object("ZombieStore"));
        Scenes.Add<AudioController>(Scenes.Object("AudioController"), "_audioClips", new AudioClip[3]);

        GameObject gui = Scenes.Object("GuiManager");
        var screens = Enum.GetNames(typeof(GUIType)).Select(n => Scenes.Add<GuiBehaviour>(Scenes.Object(n, gui))).ToArray();
        if (inAppStore != null) screens[(int)GUIType.InAppStore] = inAppStore();
        return Scenes.Add<GuiManager>(gui, "GUIs", screens,
            "GUIPopup", Scenes.Add<GUIPopup>(Scenes.Object("Popup", gui)),
            "GUIStarterPack", Scenes.Add<StarterPack>(Scenes.Object("StarterPack", gui), "packPanels", new GameObject[0]),
            "GUIOffer", Scenes.Add<GuiOffer>(Scenes.Object("Offer", gui)));
    }
}

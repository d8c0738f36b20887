using UnityEngine;

/// <summary>
/// Overlay that GuiManager shows for a sales push: starter pack 1 or 2 (types 1 and 2), the bundle
/// (type 3) or the current IAP offer (type 4). Each type has its own panel. These packs are sold,
/// and recorded as bought, by the store screen's offers section, so the buy button closes the
/// overlay and opens that screen, as the main menu's starter pack button does.
/// </summary>
public class StarterPack : GuiBehaviour
{
    /// <summary>
    /// One panel per type, type 1 at index 0.
    /// </summary>
    [SerializeField]
    private GameObject[] packPanels;

    public void ShowPopup(int type)
    {
        for (int i = 0; i < packPanels.Length; i++)
        {
            packPanels[i].SetActive(i == type - 1);
        }

        SetGuiActive(true);
        inputActive = true;
    }

    public void HidePopup()
    {
        SetGuiActive(false);
        inputActive = false;
        GuiManager.instance.OnPopupClosed();
    }

    private void Update()
    {
        // Escape closes the overlay without buying.
        if (inputActive && Input.GetKeyDown(KeyCode.Escape))
        {
            btn_closeOnClick();
        }
    }

    private void btn_buyOnClick()
    {
        AudioController.instance.PlayButtonSound();
        HidePopup();
        GuiManager.instance.ChangeGUI(GUIType.InAppStore);
    }

    private void btn_closeOnClick()
    {
        AudioController.instance.PlayButtonSound();
        HidePopup();
    }
}

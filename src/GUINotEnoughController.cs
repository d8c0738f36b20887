/*
 * Shows or hides a "not enough" panel. Show sets the label's string id from the flag, refreshes
 * the text, activates the panel and then lays out the store and video buttons.
 */
using UnityEngine;

public class GUINotEnoughController : MonoBehaviour
{

    [SerializeField] MultilanguageTextMesh labelText;
    [SerializeField] GameObject _buttonStore;
    [SerializeField] GameObject _buttonVideo;
    [SerializeField] GameObject _noVideoPos;
    [SerializeField] GameObject _videoPos;

    public void Show(bool showButtons)
    {
        if(showButtons)
        {
            labelText.stringID = "lblNotEnough";
            
        } else
        {
            labelText.stringID = "lblNotEnoughGiftBoxes";
        }
        labelText.UpdateText();
        this.gameObject.SetActive(true);
        // The video button is shown only when a rewarded ad is ready and the adGarageEnabled
        // property reads 1, with 1 passed as its fallback. The store button moves to the matching
        // placeholder's position so the layout fits one or two buttons.
        bool adsEnabled = IxviRo.GetInstance().IsRewardedAdAvailableToShow();
        if (!adsEnabled || IxviRo.GetInstance().GetIntProperty("adGarageEnabled", 1) != 1)
        {
            _buttonVideo.SetActive(false);
            _buttonStore.transform.position = _noVideoPos.transform.position;
        }
        else
        {
            _buttonVideo.SetActive(true);
            _buttonStore.transform.position = _videoPos.transform.position;
        }
        
    }

    public void Hide()
    {
        this.gameObject.SetActive(false);
    }
}

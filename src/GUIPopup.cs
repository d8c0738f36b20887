/*
 * Shows a modal message popup with one or two buttons, plus a daily-gift variant that leads to a
 * second "come back" screen. Both ShowPopup overloads load the localized text, place the buttons,
 * store the callbacks, choose the text renderer's materials, activate the GUI and hide any
 * cross-promotion view. In daily-gift mode the first press of accept or cancel only switches to
 * ShowComeBack, which clears the flag, so the next press closes the popup through the normal path.
 * Closing always notifies GuiManager and reactivates the cross-promotion object remembered in
 * m_CrossPromotionObj.
 */
using UnityEngine;
using AlbeTix.CrossPromotion;

public class GUIPopup : GuiBehaviour
{
	//referenced components.
	[SerializeField]
	MultilanguageTextMesh	textMesh;
	[SerializeField]
	GameObject	acceptButton;
	[SerializeField]
	GameObject 	cancelButton;
	[SerializeField]
	GameObject	closeButton;
    [SerializeField]
    Material iconMaterial;
    [SerializeField]
    Transform backgroundTransform;

	[Header("ButonPos")]
	[SerializeField]
	Transform	singleButtonPos;
	[SerializeField]
	Transform	leftButtonPos;
	[SerializeField]
	Transform	rightButtonPos;
    [SerializeField]
    Transform   giftsButtonPos;
    [Header("TextPos")]
    [SerializeField]
    Transform normalTextPos;

    [SerializeField]
    Transform titleTextPos;

    [SerializeField]
    Transform ComeBackPos;

    [Header("Daily Gift")]
    [SerializeField]
    GameObject GiftMedkit;
    [SerializeField]
    GameObject GiftPulse;
    [SerializeField]
    GameObject GiftMoney;
    [SerializeField]
    GameObject GiftList;

    [SerializeField]
    GameObject[] Gifts;

    [SerializeField]
    Sprite[] GiftStatus;

    [SerializeField]
    TextMesh[] DayText;

    [SerializeField]
    TextMesh _moneyTextMesh;
    [SerializeField]
    TextMesh _medKitsMesh;
    [SerializeField]
    TextMesh _pulsesMesh;

    int _day;
    /// <summary>
    /// True only between the day overload of ShowPopup and the first button press, which then opens
    /// the come-back screen instead of closing.
    /// </summary>
    bool _dailyGift;

	
	private System.Action acceptCallback;
	private System.Action cancelCallback;

    private GameObject m_CrossPromotionObj;
	
	//methods.
	public void ShowPopup(string messageID, bool showCancel = true, System.Action acceptCallback = null, System.Action cancelCallback = null, float scale = 2f)
	{
		// The string ID must be set before UpdateText so the mesh shows the new message rather
		// than the previous one.
		textMesh.stringID = messageID;
		textMesh.UpdateText();
        textMesh.gameObject.transform.position = normalTextPos.position;

        // Clears any daily-gift state left by an earlier popup, so buttons close this one
        // directly.
        _dailyGift = false;

        GiftMedkit.SetActive(false);
        GiftPulse.SetActive(false);
        GiftMoney.SetActive(false);
        GiftList.SetActive(false);

        cancelButton.SetActive(true);
        acceptButton.SetActive(true);
        closeButton.SetActive(false);
        textMesh.gameObject.SetActive(true);

        backgroundTransform.localScale = new Vector3(scale, scale, scale);
        float y = backgroundTransform.GetComponent<SpriteRenderer>().bounds.min.y;
		
		// With cancel shown, accept goes left and cancel right; otherwise accept alone takes the
		// centred slot.
		if(showCancel)
		{
			cancelButton.SetActive(true);
			acceptButton.transform.localPosition = leftButtonPos.localPosition;
			cancelButton.transform.localPosition = rightButtonPos.localPosition;
		}
		else
		{
			cancelButton.SetActive(false);
            acceptButton.transform.localPosition = singleButtonPos.localPosition;
        }

	    // Stored per popup and replaced on every show, so a null argument clears the previous
	    // popup's callback.
	    this.acceptCallback = acceptCallback;
	    this.cancelCallback = cancelCallback;

	    var renderer = textMesh.GetComponent<MeshRenderer>();
	    // A quad tag in rich text draws an inline image from a further material slot, so
	    // iconMaterial is appended at index 1; otherwise the array is cut back to the font
	    // material alone.
	    if (textMesh.text.text.Contains("<quad"))
	    {
	        renderer.materials = new Material[]
	        {
	            renderer.materials[0],
	            iconMaterial
	        };
	    }
	    else
	    {
	        renderer.materials = new Material[]
	        {
	            renderer.materials[0]
	        };
	    }
		
		SetGuiActive( true );
		// Enables the Escape handling in Update.
		inputActive = true;

        CheckHideCrossPromotion();
    }

    public void ShowPopup(string messageID, int day, bool showCancel = true, System.Action acceptCallback = null, System.Action cancelCallback = null, float scale = 2f)
    {
        // Kept for ShowComeBack, which marks gifts as before, on, or after this day.
        _day = day;

        textMesh.stringID = messageID;
        textMesh.UpdateText();
        textMesh.gameObject.transform.position = titleTextPos.position;

        _dailyGift = true;

        cancelButton.SetActive(true);
        acceptButton.SetActive(true);
        closeButton.SetActive(false);
        textMesh.gameObject.SetActive(true);

        backgroundTransform.localScale = new Vector3(scale, scale, scale);
        float y = backgroundTransform.GetComponent<SpriteRenderer>().bounds.min.y;

        if (showCancel)
        {
            cancelButton.SetActive(true);
            acceptButton.transform.localPosition = leftButtonPos.localPosition;
            cancelButton.transform.localPosition = rightButtonPos.localPosition;
        }
        else
        {
            cancelButton.SetActive(false);
            acceptButton.transform.localPosition = singleButtonPos.localPosition;
        }

        this.acceptCallback = acceptCallback;
        this.cancelCallback = cancelCallback;

        var renderer = textMesh.GetComponent<MeshRenderer>();
        if (textMesh.text.text.Contains("<quad"))
        {
            renderer.materials = new Material[]
            {
                renderer.materials[0],
                iconMaterial
            };
        }
        else
        {
            renderer.materials = new Material[]
            {
                renderer.materials[0]
            };
        }

        //Extra Rewards
        GiftMoney.SetActive(true);
        GiftMedkit.SetActive(true);
        GiftPulse.SetActive(true);
        GiftList.SetActive(false);

        // Days 1 to 5 each write fixed counts to the three reward meshes; any other day leaves
        // whatever text they showed before.
        switch(day)
        {
            case 1:
                _medKitsMesh.text = "2";
                _pulsesMesh.text = "5";
                _moneyTextMesh.text = "0";
                break;
            case 2:
                _medKitsMesh.text = "3";
                _pulsesMesh.text = "7";
                _moneyTextMesh.text = "5000";
                break;
            case 3:
                _medKitsMesh.text = "5";
                _pulsesMesh.text = "12";
                _moneyTextMesh.text = "10000";
                break;
            case 4:
                _medKitsMesh.text = "8";
                _pulsesMesh.text = "20";
                _moneyTextMesh.text = "25000";
                break;
            case 5:
                _medKitsMesh.text = "12";
                _pulsesMesh.text = "30";
                _moneyTextMesh.text = "50000";
                break;
        }
        // Saves the store state before the popup becomes active.
        ZombieStore.instance.Save();

        SetGuiActive(true);

        inputActive = true;

        CheckHideCrossPromotion();
    }

    public void HidePopup()
	{
		SetGuiActive( false );
		inputActive = false;
        GuiManager.instance.OnPopupClosed();

        CheckShowCrossPromotion();
    }
	
	//button methods.
	public void AcceptPopupButtonOnClick()
	{
        // Ordinary popups run the accept callback, then close; a daily-gift popup first moves to
        // the come-back screen, and no callback runs at that point.
        if (_dailyGift == false)
        {
            if (acceptCallback != null)
            {
                acceptCallback();
            }

            SetGuiActive(false);
            GuiManager.instance.OnPopupClosed();

            CheckShowCrossPromotion();
        }
        else
        {
            ShowComeBack();
        }
    }
	
	public void CancelPopupButtonOnClick()
	{
        if (_dailyGift == false)
        {
            if (cancelCallback != null)
            {
                cancelCallback();
            }

            SetGuiActive(false);
            GuiManager.instance.OnPopupClosed();

            CheckShowCrossPromotion();
        }
        else
        {
            ShowComeBack();
        }

    }

    /// <summary>
    /// Swaps the reward view for the gift list with only the accept button, so the next accept or
    /// Escape closes the popup through the normal path.
    /// </summary>
    void ShowComeBack()
    {
        _dailyGift = false;

        GiftMoney.SetActive(false);
        GiftMedkit.SetActive(false);
        GiftPulse.SetActive(false);
        GiftList.SetActive(true);

        textMesh.gameObject.SetActive(false);

        acceptButton.gameObject.SetActive(true);
        cancelButton.SetActive(false);
        closeButton.SetActive(false);

        acceptButton.transform.localPosition = giftsButtonPos.localPosition;

        backgroundTransform.localScale = new Vector3(2f, 2f, 2f);

        // Each gift slot gets sprite 0 and black text if its day is past, sprite 1 and red text if
        // it is today, sprite 2 and red text if it is later; with _day 3, slots 0 and 1 are past,
        // slot 2 is today. DayText and GiftStatus must cover these indices.
        for(int i = 0; i < Gifts.Length; i++)
        {
            if (i < _day - 1)
            {
                Gifts[i].GetComponent<SpriteRenderer>().sprite = GiftStatus[0];
                DayText[i].color = Color.black;
                DayText[i].text += (i + 1);
            }
            else if (i == _day - 1)
            {
                Gifts[i].GetComponent<SpriteRenderer>().sprite = GiftStatus[1];
                DayText[i].text += (i+1);
                DayText[i].color = Color.red;
            }
            else
            {
                Gifts[i].GetComponent<SpriteRenderer>().sprite = GiftStatus[2];
                DayText[i].text += (i + 1);
                DayText[i].color = Color.red;
            }
        }
    }
	
	private void Update()
	{
		if( inputActive && Input.GetKeyDown(KeyCode.Escape) )
		{
			// Escape acts as cancel while the cancel button is visible, otherwise as accept, so on
			// the come-back screen it closes the popup.
			if( cancelButton.activeInHierarchy )
			{
				CancelPopupButtonOnClick();
			}
			else
			{
				AcceptPopupButtonOnClick();
			}
		}
	}

    void CheckHideCrossPromotion()
    {
        // FindObjectOfType finds only active objects; if none is found the field keeps any earlier
        // reference.
        ACPView cpView = FindObjectOfType<ACPView>();
        if (cpView != null)
        {
            m_CrossPromotionObj = cpView.gameObject;
            m_CrossPromotionObj.SetActive(false);
        }
    }

    void CheckShowCrossPromotion()
    {
        // The reference is not cleared, so each later close reactivates the same object again.
        if (m_CrossPromotionObj != null)
        {
            m_CrossPromotionObj.SetActive(true);
        }
    }
}

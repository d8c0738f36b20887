/*
 * Builds a scrollable quest list in the game GUI and shows a reward panel when a quest is claimed.
 * Activating the screen destroys the previous rows, shows a spinning loading popup and requests
 * quests through ZombieGooglePlayGames. GetQuestCallback then sorts the returned quests into four
 * groups and stacks one prefab row per quest under _QuestParent. Dragging moves QuestAnchor up or
 * down, and releasing it snaps the list to a whole row through a coroutine. Claiming a row copies
 * that item's reward counts into the labels and swaps the quest panel for the confirmation panel,
 * which HideGUIConfirm or Escape swaps back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GooglePlayGames.BasicApi.Quests;

public class GuiQuestController : GuiBehaviour
{
    [SerializeField]
    GameObject loadingpopup;
    [SerializeField]
    GameObject loadingWeel;
    [SerializeField]
    GameObject _QuestPrefab;
    [SerializeField]
    GameObject _QuestParent;
    /// <summary>
    /// Seconds counted up by iTimeout, measured in unscaled time.
    /// </summary>
    float _timer = 0;
    bool _waiting = false;

    [SerializeField]
    [Header("Anchor Points")]
    GameObject QuestAnchor;
    /// <summary>
    /// Highest y that dragging lets QuestAnchor reach. GetQuestCallback sets it from the last row,
    /// so with defaults and four rows it is 2.3 - 0.75 = 1.55.
    /// </summary>
    float listLimit = 0;

    [SerializeField]
    GameObject _guiQuest;
    [SerializeField]
    GameObject _guiConfirmProduct;
    [SerializeField]
    GameObject _guiNoEnought;
    [SerializeField]
    MultilanguageTextMesh _guiConfirmText;

    [Header("Rewards")]
    [SerializeField]
    TextMesh _labelMedkits;
    [SerializeField]
    TextMesh _labelPulses;
    [SerializeField]
    TextMesh _labelMoney;

    int _medkits = 0;
    int _pulses = 0;
    int _money = 0;
    bool _RewardPulse = false;
    bool _RewardRepair = false;

    /// <summary>
    /// Dragging and snapping do nothing while this is 2 or less.
    /// </summary>
    int _questCount = 0;
    int _index = 0;

    List<GuiQuestItem> _listaQuest = new List<GuiQuestItem>();

    [SerializeField]
    float ItemsSeparation = .8f;

    [SerializeField]
    float VerticalOffset = 0.75f;

    string _EventCategory = "";
    string _EventAction = "";

    [SerializeField]
    float firstItemPos = .1f;

    Coroutine _moveRoutine;
    
    void Start()
    {
    }


    /// <summary>
    /// Adds the unscaled frame time once per frame until 20 seconds have passed, then ends without
    /// any further action.
    /// </summary>
    IEnumerator iTimeout()
    {
        while (_timer < 20)
        {
            _timer += Time.unscaledDeltaTime;
            yield return null;
        }
    }

    void GetQuestCallback(System.Collections.Generic.List<GooglePlayGames.BasicApi.Quests.IQuest> list)
    {
        _waiting = false;


        loadingpopup.SetActive(false);

        // Rows are ordered as completed but unclaimed, then accepted, then open, then completed
        // and claimed. A quest in none of these states, such as a completed quest whose milestone
        // is in another state, gets no row.
        List<IQuest> lst = new List<IQuest>();

        foreach (var temp in list)
        {
            if (temp.State == QuestState.Completed && temp.Milestone.State == MilestoneState.CompletedNotClaimed)
            {
                lst.Add(temp);
            }
        }
        foreach (var temp in list)
        {
            if (temp.State == QuestState.Accepted)
            {
                lst.Add(temp);
            }
        }
        foreach (var temp in list)
        {
            if (temp.State == QuestState.Open)
            {
                lst.Add(temp);
            }
        }
        foreach (var temp in list)
        {
            if (temp.State == QuestState.Completed && temp.Milestone.State == MilestoneState.Claimed)
            {
                lst.Add(temp);
            }
        }
        // Each row sits ItemsSeparation below the previous one, starting at firstItemPos.
        // listLimit is overwritten on every pass, so it ends up based on the lowest row.
        float auxPos = firstItemPos;
        foreach (var temp in lst)
        {
            GameObject go = Instantiate(_QuestPrefab);
            go.SetActive(true);
            // The row is reparented before its scale and local position are set, so those values
            // are relative to _QuestParent.
            go.transform.parent = _QuestParent.transform;
            go.transform.localScale = _QuestParent.transform.localScale;
            go.transform.localPosition = new Vector3(0, auxPos, 0);
            listLimit = -auxPos - VerticalOffset;
            auxPos -= ItemsSeparation;
            GuiQuestItem item = go.GetComponent<GuiQuestItem>();
            item.SetValues(temp);
            _listaQuest.Add(item);
            _index++;
        }

        _questCount = lst.Count;

    }
    void DownloadFailedCallback(bool p)
    {

    }

    void OnDestroy()
    {
    }

    /// <summary>
    /// Old rows are destroyed and the list cleared before the request, so the callback always
    /// builds onto an empty list. The anchor is reset to the top of the list.
    /// </summary>
    public override void SetGuiActive(bool active)
    {
        base.SetGuiActive(active);
        if (active)
        {
            _guiConfirmProduct.SetActive(false);
            _QuestPrefab.SetActive(false);
            loadingpopup.SetActive(true);
            _waiting = true;
            Debug.Log("ZombieGooglePlayGames.Instance.Events.GetQuests");
            foreach (GuiQuestItem item in _listaQuest)
            {
                Destroy(item.gameObject);
            }
            _listaQuest.Clear();
            ZombieGooglePlayGames.Instance.Events.GetQuests(GetQuestCallback, true);

            StartCoroutine(iTimeout());
            QuestAnchor.transform.localPosition = new Vector3(0, VerticalOffset, 0);
        }
    }



    void Update()
    {
        // Escape closes the confirmation panel if it is open, and otherwise leaves this screen.
        if (inputActive && Input.GetKeyDown(KeyCode.Escape))
        {
            if (_guiConfirmProduct.activeSelf)
            {
                _guiConfirmProduct.SetActive(false);
                _guiQuest.SetActive(true);
            }
            else
            {
                btn_backOnClick();
            }
        }
        if (loadingpopup.activeSelf)
        {
            // Spins the wheel at 180 degrees per second of scaled time while the loading popup is
            // visible.
            loadingWeel.transform.Rotate(Vector3.back * 180 * Time.deltaTime);
        }
    }

    void AcceptConfirmOnClick()
    {
        HideGUIConfirm();
    }

    void btn_backOnClick()
    {
        AudioController.instance.PlayButtonSound();
        GuiManager.instance.ChangeGUIBack();
    }

    public void HideGUIConfirm()
    {
        ShowGUIConfirm(false);
    }

    private void ShowGUIConfirm(bool value)
    {
        if (value)
        {
            string name = IxviRo.GetInstance().GetLanguageValue("lbl_quest_Reward");
            _guiConfirmText.ResizeText();
            _guiConfirmText.SetFont();
            _labelMedkits.text = _medkits.ToString();
            _labelPulses.text = _pulses.ToString();
            _labelMoney.text = _money.ToString();
            _guiConfirmProduct.SetActive(true);
            _guiQuest.SetActive(false);
        }
        else
        {
            _guiConfirmProduct.SetActive(false);
            _guiQuest.SetActive(true);
        }
    }

    void ScrollAreaOnPointerHold(DragEventArgs pointerDrag)
    {
        // With two rows or fewer there is nothing to scroll.
        if (_questCount <= 2)
        {
            return;
        }

        // Drags of 1 unit or less are ignored. Larger drags are scaled by 0.015, so a delta of 40
        // moves the anchor up by 0.6.
        if (Mathf.Abs(pointerDrag.deltaPosition.y) <= 1)
        {
            return;
        }
        float aux = pointerDrag.deltaPosition.y;
        aux *= 0.015f;
        Vector3 targetPos = QuestAnchor.transform.localPosition + Vector3.up * aux;
        targetPos.y = Mathf.Clamp(targetPos.y, VerticalOffset, listLimit);
        QuestAnchor.transform.localPosition = targetPos;
    }
    void ScrollAreaOnPointerUp()
    {
        if (_questCount <= 2)
        {
            return;
        }
        GameObject objectToMove = QuestAnchor;
        Vector3 auxiTargetPos = objectToMove.transform.localPosition;
        // Snaps to the nearest whole row: whole ItemsSeparation steps are counted, and the
        // remainder rounds up at half a step. For example, with y = 2.0 the distance is 1.25; one
        // step leaves 0.45, which is at least 0.4, so the target is 0.8 + 0.8 + 0.75 = 2.35.
        float auxTargetPos = auxiTargetPos.y - VerticalOffset;
        float auxFloat = Mathf.Abs(auxTargetPos);
        int times = 0;
        while (auxFloat > ItemsSeparation)
        {
            auxFloat -= ItemsSeparation;
            times++;
        }
        if (auxFloat >= (ItemsSeparation / 2.0f))
        {
            auxFloat = ItemsSeparation;
        }
        else
        {
            auxFloat = 0;
        }
        auxTargetPos = (times * ItemsSeparation) + auxFloat + VerticalOffset;

        // Stops any earlier snap so that two coroutines do not move the anchor at once.
        if (_moveRoutine != null)
        {
            StopCoroutine(_moveRoutine);
        }
        _moveRoutine = StartCoroutine(MoveToFixedPosition(objectToMove, auxTargetPos));

    }

    /// <summary>
    /// time runs down from _time at five times unscaled speed, and Lerp goes from the start
    /// position at time 1 to the target at time 0. Mathf.Lerp clamps t, so the final frame, where
    /// time is negative, lands exactly on the target; with the default this takes about 0.2
    /// seconds.
    /// </summary>
    IEnumerator MoveToFixedPosition(GameObject _objectToMove, float targetPosition, float _time = 1)
    {
        float time = _time;
        float initialPosition = _objectToMove.transform.localPosition.y;
        while (time > 0)
        {
            time -= (Time.unscaledDeltaTime) * 5;
            _objectToMove.transform.localPosition = new Vector3(_objectToMove.transform.localPosition.x, Mathf.Lerp(targetPosition, initialPosition, time), _objectToMove.transform.localPosition.z);
            yield return null;
        }
    }

    void btn_questOnClick(PointerEventArgs eventArgs)
    {
        AudioController.instance.PlayButtonSound();
        GuiQuestItem questItem = eventArgs.gameObject.GetComponentInParent<GuiQuestItem>();
        // Clicking a completed quest only writes a log line; any other state is handled by the row
        // itself.
        if (questItem.GetState() == QuestState.Completed)
        {
            Debug.Log("show reward");
        }
        else
        {
            questItem.QuestOnClick();
        }
    }

    void btn_claimOnClick(PointerEventArgs eventArgs)
    {
        AudioController.instance.PlayButtonSound();
        GuiQuestItem questItem = eventArgs.gameObject.GetComponentInParent<GuiQuestItem>();
        // The item processes the claim before its reward fields are read, and the labels are
        // filled here and again in ShowGUIConfirm.
        questItem.ClaimOnClick();
        _medkits = questItem._rewardMedkits;
        _pulses = questItem._rewardPulses;
        _money = questItem._rewardCount;
        _labelMedkits.text = _medkits.ToString();
        _labelPulses.text = _pulses.ToString();
        _labelMoney.text = _money.ToString();
        ShowGUIConfirm(true);
    }

    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus == false)
        {
    
        }
    }

}

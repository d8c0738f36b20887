/*
 * Runs the first scene. It counts early sessions, reports the loading screen and any notification
 * that opened the game, then loads SceneLoading asynchronously while shrinking a bar and showing a
 * percentage. A second coroutine waits until BxNativeLanguage and IxviRo both exist, then either
 * hides the ad notice or fills it with localized text.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FirstScene : MonoBehaviour
{
    [SerializeField] Transform loadBar;
    [SerializeField] TextMesh textLoading;
    [SerializeField] GameObject adStartText;
    private float lastProgress = 0;

	// Use this for initialization
	IEnumerator Start ()
	{
        StartCoroutine(WaitSetAdsText());

        //sessionNumber
        var sessionNumber = PlayerPrefs.GetInt("sessionNumber", 0);
        // The counter stops rising once it reaches 3, so it only tells apart the first few
        // sessions.
        if (sessionNumber <= 2)
        {
            sessionNumber = sessionNumber + 1;
            PlayerPrefs.SetInt("sessionNumber", sessionNumber);
            Debug.Log("sessionNumber : " + sessionNumber.ToString());
        }

        AnalyticsController.instance.SendScreen("Loading");
        AnalyticsController.instance.CheckSegmentID();

        var notificationId = NotificationsAdapter.GetInstance().GameOpenedFromNotification();

        if (notificationId != string.Empty)
        {
            AnalyticsController.instance.SaveEvent(
                "Notifications", 
                "Game Opened", 
                notificationId, 
                1);

            if (notificationId == "StarterPack")
            {
                // This may be the first access to Configuration.Instance, in which case it runs
                // loadData before the flag is set.
                Configuration.Instance.showStarterPackGui = true;
            }
        }
        
        // This check runs before the first yield, if IxviRo exists yet. WaitSetAdsText repeats it
        // once IxviRo and BxNativeLanguage exist.
        if (IxviRo.GetInstance() != null && !IxviRo.GetInstance().IsAdsEnabled()) adStartText.SetActive(false);

        AsyncOperation loadLevel = Application.LoadLevelAsync("SceneLoading");
        float thisProgress = 0f;
        while (!loadLevel.isDone)
        {
            thisProgress = loadLevel.progress;
            if (thisProgress != lastProgress)
            {
                // The bar's x scale is one minus progress, so at 0.9 progress the bar is at 0.1
                // and the text shows "90%".
                loadBar.localScale = new Vector3(1f - loadLevel.progress, 1f, 1f);
                textLoading.text = (loadLevel.progress * 100f).ToString("n0") + "%";
                lastProgress = thisProgress;
            }
            yield return null;
        }
    }

    IEnumerator WaitSetAdsText()
    {
        // Polls once per frame until both instances exist, since Start may run before either has
        // been created.
        while (BxNativeLanguage.Instance == null || IxviRo.GetInstance() == null)
        {
            yield return null;
        }

        if (!IxviRo.GetInstance().IsAdsEnabled()) adStartText.SetActive(false);
        else adStartText.GetComponent<TextMesh>().text = BxNativeLanguage.Instance.GetLanguageValue("lblStartsAftetTheAd");
    }
}

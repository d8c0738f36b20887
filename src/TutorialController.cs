/// <summary>
/// Steps through tutorial pages, keeping one active at a time and looping each page's default
/// animation clip forward and then backward. Activating the GUI shows page 0 and starts its loop.
/// TutorialOnClick hides the current page, shows the next and restarts the loop. A click on the
/// last page stops the loops, disables input and returns to the previous GUI, and so does Escape
/// while input is active.
/// </summary>
public class TutorialController : GuiBehaviour
{
    [UnityEngine.SerializeField]
    private UnityEngine.GameObject[] Tutorials;

    [UnityEngine.SerializeField]
    private int currentTutorial;

    private bool _lastImage;

    public override void SetGuiActive(bool value)
    {
        _lastImage = false;
        base.SetGuiActive(value);
        if (value)
        {
            currentTutorial = 0;
            Tutorials[0].SetActive(true);
            for (int i = 1; i < Tutorials.Length; i++)
            {
                Tutorials[i].SetActive(false);
            }
            StopAllCoroutines();
            PlayPingPong(Tutorials[0].GetComponent<UnityEngine.Animation>(), Tutorials[0].GetComponent<UnityEngine.Animation>().clip);
        }
    }

    private void Update()
    {
        if (inputActive && UnityEngine.Input.GetKeyDown(UnityEngine.KeyCode.Escape))
        {
            StopAllCoroutines();
            inputActive = false;
            GuiManager.instance.ChangeGUIBack();
        }
    }

    private void PlayPingPong(UnityEngine.Animation animation, UnityEngine.AnimationClip clip)
    {
        // The delegate given to the forward play starts the reverse, and the reverse's delegate
        // calls this method again. The loop goes on until StopAllCoroutines ends it.
        StartCoroutine(animation.Play(clip.name, false, delegate
        {
            StartCoroutine(animation.ReverseNonTimeScale(clip, delegate
            {
                PlayPingPong(animation, clip);
            }));
        }));
    }

    private void TutorialOnClick()
    {
        if (currentTutorial < Tutorials.Length - 1)
        {
            Tutorials[currentTutorial].SetActive(false);
            currentTutorial++;
            Tutorials[currentTutorial].SetActive(true);
            StopAllCoroutines();
            PlayPingPong(Tutorials[currentTutorial].GetComponent<UnityEngine.Animation>(), Tutorials[currentTutorial].GetComponent<UnityEngine.Animation>().clip);
        }
        else if (!_lastImage)
        {
            // _lastImage makes repeated clicks on the last page call ChangeGUIBack only once.
            // SetGuiActive clears it.
            _lastImage = true;
            StopAllCoroutines();
            inputActive = false;
            GuiManager.instance.ChangeGUIBack();
        }
    }
}

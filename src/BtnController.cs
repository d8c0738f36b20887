using UnityEngine;

public class BtnController : MonoBehaviour
{
    [SerializeField]
    private GameObject _btnOn;

    void Start()
    {
    }

    void Update()
    {
    }

    /// <summary>
    /// Shows the "on" child when pEnabled is true, hides it otherwise.
    /// </summary>
    public void changeSprite(bool pEnabled)
    {
        _btnOn.SetActive(pEnabled);
    }
}

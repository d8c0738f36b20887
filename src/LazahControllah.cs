using UnityEngine;

/// <summary>
/// Shows a line from this object to a target point and fades it out. ShootLazer starts a shot, and
/// Update lowers the alpha each frame, then hides the renderer once fadeTime has passed.
/// </summary>
public class LazahControllah : MonoBehaviour
{
    private LineRenderer _lineRenderer;
    [SerializeField]
    private Color StartColor;
    [SerializeField]
    private Color EndColor;

    private Color lastColor;
    bool vanishing;
    float elapsedTime;
    float fadeTime;

    // Use this for initialization
    void Start()
    {
        _lineRenderer = GetComponent<LineRenderer>();
        _lineRenderer.enabled = false;
        vanishing = false;
    }

    public void ShootLazer(Vector3 targetPoint, float startWidth, float endWidth, Color color,float pfadeTime)
    {
        _lineRenderer.enabled = true;
        _lineRenderer.SetPosition(0, transform.position);
        _lineRenderer.SetPosition(1, targetPoint);
        _lineRenderer.SetWidth(startWidth, endWidth);
        _lineRenderer.SetColors(StartColor, EndColor);
        // The fade uses StartColor for both ends, so EndColor shows only until the first fading
        // frame.
        lastColor = StartColor;
        fadeTime = pfadeTime;
        elapsedTime = 0f;
        vanishing = true;
    }

    // Update is called once per frame
    void Update()
    {
        if (vanishing)
        {
            //animated
            elapsedTime += Time.deltaTime;
            // Once the fade ends the line stays hidden. A new ShootLazer call resets elapsedTime
            // and shows it again.
            if (elapsedTime >= fadeTime)
            {
                vanishing = false;
                _lineRenderer.enabled = false;
            }
            else
            {
                // The fade is linear. For example, at 0.3 s of a 0.6 s fade, an alpha of 1 becomes
                // 0.5.
                float alpha = lastColor.a - (lastColor.a * (elapsedTime / fadeTime));
                Color tempColor = lastColor;
                tempColor.a = alpha;
                _lineRenderer.SetColors(tempColor, tempColor);
            }
        }

    }
}

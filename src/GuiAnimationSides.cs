/*
 * Slides groups of panels off screen past their assigned edge and back again, on unscaled time.
 * Awake resolves the GUI camera, and InitializeDock records each object's shown local position and
 * a hidden position beyond the camera view. FadeOutCoroutine disables the child colliders not in
 * excludeColliders, then lerps from shown to hidden. FadeInCoroutine lerps back and only then
 * re-enables those colliders, so panels take no input while moving. The stored rows follow the
 * order of the object arrays.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// GUI animation that scrolls different panels from the edges of the screen.
/// </summary>
public class GuiAnimationSides : GUIAnimationController
{
    /// <summary>
    /// Hides to the left.
    /// </summary>
    [SerializeField]
    private GameObject[] leftObjects = null;

    /// <summary>
    /// Coordinates of the left hidden and shown.
    /// </summary>
    private Vector3[,] leftFinalPosition;

    /// <summary>
    /// Hides to the right.
    /// </summary>
    [SerializeField]
    private GameObject[] rightObjects = null;

    /// <summary>
    /// Coordinates of the right hidden and shown.
    /// </summary>
    private Vector3[,] rightFinalPosition;

    /// <summary>
    /// Hides to the top.
    /// </summary>
    [SerializeField]
    private GameObject[] upObjects = null;

    /// <summary>
    /// Coordinates of the top hidden and shown.
    /// </summary>
    private Vector3[,] upFinalPosition;

    /// <summary>
    /// Hides to the bottom.
    /// </summary>
    [SerializeField]
    private GameObject[] downObjects = null;

    /// <summary>
    /// Coordinates of the bottom hidden and shown.
    /// </summary>
    private Vector3[,] downFinalPosition;

    /// <summary>
    /// Subfolders or subobjects of an animated object that won't move with its parent when animating.
    /// </summary>
    [SerializeField]
    private List<Renderer> excludeRenderers = null;

    /// <summary>
    /// Colliders that must not be turned off.
    /// </summary>
    [SerializeField]
    private List<Collider> excludeColliders = null;

    /// <summary>
    /// Its orthographic view size sets how far panels travel to leave the screen. When unassigned,
    /// it is found by the object name GUI Camera.
    /// </summary>
    [SerializeField]
    private Camera guiCamera = null;

    private void Awake()
    {
        if (guiCamera == null)
        {
            guiCamera = GameObject.Find("GUI Camera").GetComponent<Camera>();
        }

        // For an empty group, the out array has zero rows and the coroutine loops do nothing.
        InitializeDock(leftObjects, out leftFinalPosition, Direction.left);
        InitializeDock(rightObjects, out rightFinalPosition, Direction.right);
        InitializeDock(upObjects, out upFinalPosition, Direction.up);
        InitializeDock(downObjects, out downFinalPosition, Direction.down);
    }

    /// <summary>
    /// Initializes the coordinates for each group.
    /// </summary>
    private void InitializeDock(GameObject[] goArray, out Vector3[,] vectorArray, Direction direction)
    {
        // Row i holds column 0, the current local position, and column 1, the hidden target.
        // orthographicSize is half the view height, so height and width are half extents; size 5
        // and aspect 1.6 give 5 and 8.
        vectorArray = new Vector3[goArray.Length, 2];
        float height = guiCamera.orthographicSize;
        float width = height * guiCamera.aspect;
        Vector3 resolution = new Vector3(width, height, 0);

        for (int i = 0; i < goArray.Length; i++)
        {
            vectorArray[i, 0] = goArray[i].transform.localPosition;
            Bounds bounds = new Bounds();

            // The first loop seeds bounds with the first renderer not in excludeRenderers, so the
            // default box at the origin is not merged in. The second loop then grows it over all
            // such renderers. When excludeRenderers is null, no renderer is used and bounds stays
            // a zero-size box at the origin.
            Renderer[] rends = goArray[i].GetComponentsInChildren<Renderer>(true);

            for (int j = 0; j < rends.Length; j++)
            {
                if (excludeRenderers != null && !excludeRenderers.Contains(rends[j]))
                {
                    bounds = rends[j].bounds;
                    break;
                }
            }

            for (int j = 0; j < rends.Length; j++)
            {
                if (excludeRenderers != null && !excludeRenderers.Contains(rends[j]))
                {
                    bounds.Encapsulate(rends[j].bounds);
                }
            }

            // Only the axis of travel changes. The hidden coordinate is the half extent plus the
            // gap between the local coordinate and the trailing bounds edge (max for left and
            // down, min for right and up), negated for left and down. Left example: half width 8,
            // local x -6 and bounds.max.x -4 give 8 + |6 - 4| = 10, so hidden x is -10.
            switch (direction)
            {
                case Direction.left:
                    Vector3 distance = Vector3.left * (resolution.x + Mathf.Abs(Mathf.Abs(goArray[i].transform.localPosition.x) - Mathf.Abs(bounds.max.x)));
                    vectorArray[i, 1] = new Vector3(distance.x, goArray[i].transform.localPosition.y, goArray[i].transform.localPosition.z);
                    break;

                case Direction.right:
                    distance = Vector3.right * (resolution.x + Mathf.Abs(Mathf.Abs(goArray[i].transform.localPosition.x) - Mathf.Abs(bounds.min.x)));
                    vectorArray[i, 1] = new Vector3(distance.x, goArray[i].transform.localPosition.y, goArray[i].transform.localPosition.z);
                    break;

                case Direction.up:
                    distance = Vector3.up * (resolution.y + Mathf.Abs(Mathf.Abs(goArray[i].transform.localPosition.y) - Mathf.Abs(bounds.min.y)));
                    vectorArray[i, 1] = new Vector3(goArray[i].transform.localPosition.x, distance.y, goArray[i].transform.localPosition.z);
                    break;

                case Direction.down:
                    distance = Vector3.down * (resolution.y + Mathf.Abs(Mathf.Abs(goArray[i].transform.localPosition.y) - Mathf.Abs(bounds.max.y)));
                    vectorArray[i, 1] = new Vector3(goArray[i].transform.localPosition.x, distance.y, goArray[i].transform.localPosition.z);
                    break;
            }
        }
    }

    /// <summary>
    /// FadeOut Coroutine from <see cref="GUIAnimationController"/>.
    /// </summary>
    public override IEnumerator FadeOutCoroutine(float time)
    {
        float percent = 0;
        float elapsed = 0;

        // Colliders are disabled before the slide starts so moving panels cannot be pressed;
        // entries in excludeColliders keep their state.
        Collider[] colliders = GetComponentsInChildren<Collider>(true);

        foreach (Collider collider in colliders)
        {
            if (!excludeColliders.Contains(collider))
            {
                collider.enabled = false;
            }
        }

        // percent is elapsed/time. Vector3.Lerp clamps it, so the last frame lands exactly on the
        // hidden position even when elapsed overshoots time.
        while (percent < 1)
        {
            elapsed += Time.unscaledDeltaTime;
            percent = elapsed / time;

            for (int i = 0; i < leftObjects.Length; i++)
            {
                leftObjects[i].transform.localPosition = Vector3.Lerp(leftFinalPosition[i, 0], leftFinalPosition[i, 1], percent);
            }

            for (int i = 0; i < rightObjects.Length; i++)
            {
                rightObjects[i].transform.localPosition = Vector3.Lerp(rightFinalPosition[i, 0], rightFinalPosition[i, 1], percent);
            }

            for (int i = 0; i < upObjects.Length; i++)
            {
                upObjects[i].transform.localPosition = Vector3.Lerp(upFinalPosition[i, 0], upFinalPosition[i, 1], percent);
            }

            for (int i = 0; i < downObjects.Length; i++)
            {
                downObjects[i].transform.localPosition = Vector3.Lerp(downFinalPosition[i, 0], downFinalPosition[i, 1], percent);
            }

            yield return null;
        }
    }

    /// <summary>
    /// FadeIn Coroutine from <see cref="GUIAnimationController"/>.
    /// </summary>
    public override IEnumerator FadeInCoroutine(float time)
    {
        float percent = 0;
        float elapsed = 0;

        // Reverse of the slide out: from hidden (column 1) back to shown (column 0).
        while (percent < 1)
        {
            elapsed += Time.unscaledDeltaTime;
            percent = elapsed / time;

            for (int i = 0; i < leftObjects.Length; i++)
            {
                leftObjects[i].transform.localPosition = Vector3.Lerp(leftFinalPosition[i, 1], leftFinalPosition[i, 0], percent);
            }

            for (int i = 0; i < rightObjects.Length; i++)
            {
                rightObjects[i].transform.localPosition = Vector3.Lerp(rightFinalPosition[i, 1], rightFinalPosition[i, 0], percent);
            }

            for (int i = 0; i < upObjects.Length; i++)
            {
                upObjects[i].transform.localPosition = Vector3.Lerp(upFinalPosition[i, 1], upFinalPosition[i, 0], percent);
            }

            for (int i = 0; i < downObjects.Length; i++)
            {
                downObjects[i].transform.localPosition = Vector3.Lerp(downFinalPosition[i, 1], downFinalPosition[i, 0], percent);
            }

            yield return null;
        }

        // Colliders return only after every panel has reached its shown position.
        Collider[] colliders = GetComponentsInChildren<Collider>(true);

        foreach (Collider collider in colliders)
        {
            if (!excludeColliders.Contains(collider))
            {
                collider.enabled = true;
            }
        }
    }

    /// <summary>
    /// Picks which edge InitializeDock hides a group past, and with it the axis and the bounds edge
    /// used.
    /// </summary>
    private enum Direction { left, right, up, down };
}

/*
 * Small helpers for showing and hiding objects, a DOTween opening animation for panels, turning
 * and lifting transforms, and opening a URL.
 */
using UnityEngine;
using DG.Tweening;

public static class Utils
{
    /// <summary>
    /// Shows only objects[index] (or, with false, hides only it).
    /// </summary>
    public static void SetActive(GameObject[] objects, bool active, int index)
    {
        // With three objects and index 1, true shows only object 1, while false hides object 1 and
        // shows objects 0 and 2.
        for (int i = 0; i < objects.Length; i++)
            objects[i].SetActive(active == (i == index));
    }

    public static void SetActive(Component component, bool active)
    {
        component.gameObject.SetActive(active);
    }

    public static void setVisible(GameObject gObject, bool visible)
    {
        gObject.SetActive(visible);
    }

    /// <summary>
    /// The panel's opening tween: it grows from nothing to full size.
    /// </summary>
    public static void playTween(GameObject panel)
    {
        // Starting from zero scale makes the 0.3-second tween grow the panel to full size.
        panel.transform.localScale = Vector3.zero;
        panel.transform.DOScale(Vector3.one, 0.3f);
    }

    public static void shiftEulerY(this Transform transform, float degrees)
    {
        // Multiplying on the left turns the object about the world Y axis, not its own.
        transform.rotation = Quaternion.Euler(0, degrees, 0) * transform.rotation;
    }

    public static void shiftPositionY(this Transform transform, float delta)
    {
        // Moves along Y in the parent's space, because localPosition is used.
        transform.localPosition = transform.localPosition + Vector3.up * delta;
    }
}

public static class UtilParking
{
    public static void OpenURL(string url)
    {
        Application.OpenURL(url);
    }
}

/*
 * Shows a map entry's one-based number in its title and selects its image by index.
 */
using UnityEngine;
using UnityEngine.UI;

public class MapSprite : MonoBehaviour
{
    public Text title;
    public ImageArray map;

    public void setSprite(int index)
    {
        if (title != null)
            title.text = (index + 1).ToString();

        map.index = index;
    }
}

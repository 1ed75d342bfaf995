/*
 * Draws a segmented bar from one template tile. Initialize clones startBarTile until there are
 * total tiles, and takes each tile's first child as its fill image. Setting Fill either toggles
 * those fill images (LayoutGroup) or stretches onTiles to a fraction of its starting width
 * (Tiled). MaxValue swaps tile sprites to mark which segments can be reached. Both setters index
 * arrays built in Initialize, so it has to run first; Awake does this, and the initialized flag
 * makes later calls do nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class Bar : MonoBehaviour
{

    public enum Type
    {
        LayoutGroup,
        Tiled
    }
    public Type type;

    [SerializeField]
    int fill;
    [SerializeField]
    int maxValue;

    public int total = 10;

    public Image startBarTile;
    public Image onTiles;
    public Sprite availableSprite;
    public Sprite unavailableSprite;

    Image[] backgrounds;
    Image[] childsBgs;
    Vector2 originSize;
    Rect originRect;

    bool initialized = false;

    public int Fill
    {
        get
        {
            return fill;
        }
        set
        {
            fill = value;
            // Example in Tiled mode: a starting width of 200 with fill 3 and total 10 gives 200 *
            // 3 / 10 = 60, and the height is kept from originSize.
            switch (type)
            {
                case Type.LayoutGroup:
                    for (int i = 0; i < childsBgs.Length; i++)
                    {
                        childsBgs[i].gameObject.SetActive(i < fill);
                    }
                    break;
                case Type.Tiled:
                    Vector2 vect = originSize;
                    vect.x = originSize.x * fill / total;
                    onTiles.rectTransform.sizeDelta = vect;
                    break;
            }
        }
    }

    public int MaxValue
    {
        get
        {
            return maxValue;
        }
        set
        {
            maxValue = value;


            if (unavailableSprite != null)
            {
                // Tiles below maxValue get availableSprite and the rest get unavailableSprite;
                // with no unavailableSprite set, the sprites are left as they are.
                for (int i = 0; i < maxValue; i++)
                {
                    if (backgrounds[i] == null)
                    {
                        Debug.LogError(gameObject.name + " bar has no background");
                    }
                    backgrounds[i].sprite = availableSprite;
                }

                for (int i = maxValue; i < backgrounds.Length; i++)
                {
                    backgrounds[i].sprite = unavailableSprite;
                }
            }
        }
    }

    // Use this for initialization
    void Awake()
    {
        Initialize();
    }

    public void Initialize()
    {
        if (!initialized)
        {
            if (type == Type.Tiled)
            {
                // The full width is captured once, before any Fill is applied, so later widths
                // scale from it.
                originSize = onTiles.rectTransform.sizeDelta;
            }

            backgrounds = new Image[total];
            backgrounds[0] = startBarTile;

            for (int i = 1; i < total; i++)
            {
                backgrounds[i] = Instantiate(backgrounds[0], backgrounds[0].transform.parent);
            }

            childsBgs = new Image[total];
            for (int i = 0; i < childsBgs.Length; i++)
            {
                childsBgs[i] = backgrounds[i].transform.GetChild(0).GetComponent<Image>();
            }

            Fill = 0;
            MaxValue = childsBgs.Length;

            initialized = true;
        }
    }
}

/*
 * Builds the level-select screen once in Init: one page per World placed side by side, with level
 * buttons in a grid of numberColumns. Levels past UNLOCKED_LEVEL are shown disabled. Buttons are
 * named "lv" plus a global index so OnLevelItemSelect can parse the index back and save it as
 * CURRENT_LEVEL. OnLeft and OnRight change the page, and Update slides the root toward it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class LevelSelect : MonoBehaviour {

    private static LevelSelect _instance;
    public static LevelSelect Instance { get { return _instance; } }

    public GameObject worldRootObject;
    public GameObject worldItem;
    public GameObject levelItem;

    public WorldConfig worlds;
    public int numberColumns = 6;

    public Sprite disableItem;
    public Text worldPage;

    int currentWorldIndex;
    float targetX;
    RectTransform worldRootTransform;
    public UIEventHandler OnLevelSelected;

    bool isInited;

    public LevelSelect()
    {
        _instance = this;
    }

    void Awake()
    {
        _instance = this;

    }

    public void Init()
    {
        // Init builds the pages only once; later calls return at once.
        if (isInited) return;
        isInited = true;
        worldRootTransform = worldRootObject.transform as RectTransform;

        float positionX = 0;
        int index = 0;

        RectTransform rect = levelItem.transform as RectTransform;
        RectTransform worldRect = worldItem.transform as RectTransform;
        // Gaps are an eighth of the item size, and startX centres the grid. With 6 columns and
        // width 80, the gap is 10 and startX is -270, so the columns sit at -270 through 180.
        float deltaX = rect.rect.width / 8;
        float deltaY = rect.rect.height / 8;
        float startX = -(rect.rect.width + deltaX) * (numberColumns / 2);
        // The first row sits 200 units below the top edge of the world page.
        float startY = worldRect.rect.height / 2 - 200;
        levelItem.SetActive(false);
        worldItem.SetActive(false);


        int unlockedLevel = PlayerPrefs.GetInt("UNLOCKED_LEVEL", 0);
        int currentLevel = PlayerPrefs.GetInt("CURRENT_LEVEL", 0);
        for (int world = 0; world < worlds.worlds.Count; world++)
        {
            World w = worlds.worlds[world];
            GameObject gWorld = GameObject.Instantiate(worldItem, worldRootObject.transform) as GameObject;
            gWorld.SetActive(true);
            Text worldText = gWorld.GetComponentInChildren<Text>();
            worldText.text = w.name;
            Image worldIcon = gWorld.GetComponentInChildren<Image>();
            worldIcon.sprite = w.icon;


            worldRect = gWorld.transform as RectTransform;
            // Each page is placed one root width further right, so page n sits at n times the
            // width.
            worldRect.anchoredPosition = new Vector2(positionX, 0);
            positionX += worldRootTransform.rect.width;
            float posX = startX;
            float posY = startY;
            for (int i = 0; i < w.levels.Length; i++)
            {
                // A new row starts after every numberColumns items.
                if (i % numberColumns == 0 && i > 0)
                {
                    posX = startX;
                    posY -= rect.rect.height + deltaY;
                }
                Level l = w.levels[i];
                GameObject g = GameObject.Instantiate(levelItem, gWorld.transform) as GameObject;
                // index counts across all worlds, so the first level of the second world continues
                // the numbering.
                g.name = "lv" + index;
                g.SetActive(true);

                rect = g.transform as RectTransform;
                rect.anchoredPosition = new Vector2(posX, posY);

                // Levels up to and including unlockedLevel can be played; the default 0 unlocks
                // only the first level.
                if (index > unlockedLevel)
                {
                    rect.GetComponent<Image>().sprite = disableItem;
                    rect.GetComponent<Button>().enabled = false;
                }

                if (index == currentLevel)
                {
                    // The screen opens on the world that contains the saved current level.
                    currentWorldIndex = world;
                }

                // The template's first child shows the level number and its second child the
                // description.
                g.transform.GetChild(0).GetComponent<Text>().text = (index + 1).ToString();
                g.transform.GetChild(1).GetComponent<Text>().text = l.desc;

                posX += rect.rect.width + deltaX;
                index++;

            }
        }
        UpdateWorld();
    }

    void UpdateWorld()
    {
        // A negative offset of whole page widths slides the root left so the chosen page is in
        // view.
        targetX = -worldRootTransform.rect.width * currentWorldIndex;
        worldPage.text = (currentWorldIndex + 1).ToString() + "/" + worlds.worlds.Count.ToString();
    }

    public void OnLeft()
    {
        if (currentWorldIndex > 0)
        {
            currentWorldIndex--;
            UpdateWorld();
        }
    }

    public void OnRight()
    {
        if (currentWorldIndex < worlds.worlds.Count - 1)
        {
            currentWorldIndex++;
            UpdateWorld();
        }
    }


    public void OnLevelItemSelect()
    {
        // Substring(2) removes the "lv" prefix, so "lv12" stores 12. The selected object must be
        // one of these level buttons.
        PlayerPrefs.SetInt("CURRENT_LEVEL", int.Parse(EventSystem.current.currentSelectedGameObject.name.Substring(2)));

        if (OnLevelSelected != null)
        {
            OnLevelSelected.Invoke(this.gameObject);
        }
    }

    void Update()
    {
        if (isInited)
        {
            // The root moves at most a tenth of the page width per frame, so a page change takes
            // about ten frames.
            worldRootTransform.anchoredPosition = new Vector2(Mathf.MoveTowards(worldRootTransform.anchoredPosition.x,
                targetX, worldRootTransform.rect.width / 10), 0);
        }
    }
}

[System.Serializable]
public class World
{
    public Sprite icon;
    public string name;
    public Level[] levels;
}

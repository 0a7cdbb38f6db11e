/*
 * Store dialog for choosing a character and a gun. InitItem reads the saved choices, rebuilds one
 * row per gun from a hidden template, and creates a preview of the character holding the selected
 * gun. Next, previous and row clicks swap the preview and recompute the pending costs. The coin
 * display shows the total minus those costs, and OnAccept saves the choices and remaining coins
 * only when that difference is not negative; otherwise it opens a message with a buy button. Costs
 * are zero for the saved gun and for characters that are free or already purchased.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StorePanel : MonoBehaviour
{
    // Singleton for this class
    private static StorePanel _Instance;
    public StoreModel model;
    public GameObject playerHolder;
    // use its like container
    public GameObject gunHolder;

    // IMPORTANT: store this value to PlayerPrefs
    private int playerIndex;
    private int gunIndex;

    // field temp
    private GameObject player;
    public UIEventHandler OnClosePanel;
    public UIEventHandler OnAcceptPanel;
    public Text totalCoinText;
    public Text playerName;
    public Text playerPrice;
    private int coin;
    private int costPlayer;
    private int costGun;
    /// <summary>
    /// Holds the row background color from before highlighting, so it can be restored when another
    /// row is picked.
    /// </summary>
    public Color currentColor;
    public Color selectedColor;
    private RectTransform itemTemp;
    private MenuBase parent;
    private GunMenuItem selectedGunItem;

    /// <summary>
    /// Rows cloned by the last InitItem call; they are destroyed on the next call so rows do not
    /// pile up.
    /// </summary>
    private List<GameObject> lsItemed = new List<GameObject>();

    public StorePanel()
    {
        _Instance = this;
    }

    /// <summary>
    /// Singleton instance of this class
    /// </summary>
    public static StorePanel Instance
    {
        get
        {
            return _Instance;
        }
    }


    // Use this for initialization
    void Awake()
    {
        _Instance = this;
        // The first child must be a RectTransform row carrying a GunMenuItem. It is hidden and
        // only ever cloned.
        itemTemp = gunHolder.transform.GetChild(0) as RectTransform;
        itemTemp.gameObject.SetActive(false);
    }

    /// <summary>
    /// Show this panel.
    /// </summary>
    /// <param name="coin">Total coin of player.</param>
    public void ShowPanel(int coin, MenuBase parent)
    {
        this.parent = parent;
        // Costs are cleared before InitItem so the display starts from freshly computed values.
        costGun = 0;
        costPlayer = 0;
        this.coin = coin;
        InitItem();
        UpdateCoins(coin);
        parent.ShowDialog(gameObject, false, "ShowPanel", "HidePanel", false);
    }

    /// <summary>
    /// Update coin.
    /// </summary>
    /// <param name="toalCoin"></param>
    public void UpdateCoins(int toalCoin)
    {
        coin = toalCoin;
        // For example, 1500 coins with an unbought character at 1000 and a new gun at 300 shows
        // 200.
        totalCoinText.text = (coin - costPlayer - costGun).ToString();
    }

    public void OnAccept()
    {
        // A remainder of exactly zero is allowed, so a player with just enough coins can buy.
        int remainingCoin = coin - costPlayer - costGun;
        if (remainingCoin >= 0)
        {
            // Lưu và sữa lại coin của player
            PlayerPrefs.SetInt("PLAYER_INDEX", playerIndex);
            // The gun is saved by the id on its prefab's Gun component, the same value InitItem
            // and CreateGun compare against.
            PlayerPrefs.SetString("GUN_ID", model.guns[gunIndex].prefab.GetComponent<Gun>().id);
            PlayerPrefs.SetInt("IsPurchased_Player" + playerIndex, 1);
            playerPrice.text = "PURCHASED";
            // Đóng panel
            parent.HideDialog();
            // Trừ tiền người chơi
            PlayerPrefs.SetInt("TOTAL_COIN", remainingCoin);
            if (OnAcceptPanel != null)
            {
                OnAcceptPanel(gameObject);
            }

            Dictionary<string, object> eventData = new Dictionary<string, object>();
            eventData.Add("PLAYER", playerIndex);
            eventData.Add("GUN", gunIndex);
            FBManager.LogAppEvent(AppEventsName.StoreBuy, 1f, eventData);
        }
        else
        {
            // Check xem điện thoại có in app hay không
            MessagePanel.Instance.ShowPanel("Not enough coins!", true, parent);
        }
    }

    public void ClosePanel()
    {
        parent.HideDialog();
        if (OnClosePanel != null)
        {
            OnClosePanel(gameObject);
        }
    }

    public void InitItem()
    {
        playerIndex = PlayerPrefs.GetInt("PLAYER_INDEX");
        string gunID = PlayerPrefs.GetString("GUN_ID", string.Empty);
        // Find item
        if (gunID != string.Empty)
        {
            for (int i = 0; i < model.guns.Count; i++)
            {
                if (model.guns[i].prefab.GetComponent<Gun>().id == gunID)
                {
                    gunIndex = i;
                    break;
                }
            }
        }
        float itemHeight = itemTemp.rect.height;
        // xóa hết guns
        foreach (GameObject g in lsItemed)
        {
            Destroy(g);
        }
        lsItemed.Clear();
        // tạo lại guns
        for (int i = 0; i < model.guns.Count; i++)
        {
            GameObject itemClone = Instantiate(itemTemp.gameObject, gunHolder.transform) as GameObject;
            itemClone.SetActive(true);
            GunMenuItem item = itemClone.GetComponent<GunMenuItem>();
            item.UpdateInfo(model.guns[i]);
            item.OnGunSelected = OnGunSelected;
            item.gunIndex = i;
            lsItemed.Add(itemClone);
            if (i == gunIndex)
            {
                selectedGunItem = item;
                currentColor = selectedGunItem.bg.color;
                selectedGunItem.bg.color = selectedColor;
            }
        }
        RectTransform trans = gunHolder.transform as RectTransform;
        // The holder's height is set to fit all rows; for example, 8 guns with 100-unit rows give
        // 800.
        trans.sizeDelta = new Vector2(trans.sizeDelta.x, itemHeight * model.guns.Count);

        // Create player
        player = CreatePlayer(playerIndex);
        CreateGun(player);
    }

    private void OnGunSelected(GameObject g)
    {
        GunMenuItem selectedItem = g.GetComponent<GunMenuItem>();
        // This is null only before any row has been highlighted.
        if (selectedGunItem != null)
        {
            selectedGunItem.bg.color = currentColor;
        }
        selectedGunItem = selectedItem;
        selectedGunItem.bg.color = selectedColor;
        gunIndex = selectedItem.gunIndex;
        CreateGun(player);
        UpdateCoins(coin);
    }

    public void OnNext()
    {
        if (playerIndex < model.players.Count - 1)
        {
            playerIndex++;
            player = CreatePlayer(playerIndex);
            CreateGun(player);
            UpdateCoins(coin);
        }
    }

    public void OnPrev()
    {
        if (playerIndex > 0)
        {
            playerIndex--;
            player = CreatePlayer(playerIndex);
            CreateGun(player);
            UpdateCoins(coin);
        }
    }

    private void CreateGun(GameObject player)
    {
        // This is the gun holder on the character preview, not the row list field of the same
        // name.
        GameObject gunHolder = player.GetComponent<PlayerInfo>().gunHolder;
        if (gunHolder.transform.childCount > 0)
        {
            Destroy(gunHolder.transform.GetChild(0).gameObject);
        }
        GameObject gun = Instantiate(model.guns[gunIndex].prefab, gunHolder.transform);
        gun.transform.localPosition = Vector3.zero;
        gun.transform.localScale = 15 * gun.transform.localScale;
        Gun g = gun.GetComponent<Gun>();
        // The gun matching the saved GUN_ID costs nothing; any other gun costs its catalogue
        // price.
        if (PlayerPrefs.GetString("GUN_ID") != g.id)
        {
            costGun = model.guns[gunIndex].price;
        }
        else
        {
            costGun = 0;
        }

        SetLayer(gun);
    }

    private GameObject CreatePlayer(int index)
    {
        // The new character is created before the old preview is destroyed.
        GameObject g = Instantiate(model.players[index].prefab);
        if (player != null)
        {
            Destroy(player);
        }
        g.transform.SetParent(playerHolder.transform);
        g.transform.localScale *= 1.5f;
        g.transform.localPosition = Vector3.zero;
        playerName.text = model.players[index].name;
        costPlayer = 0;
        // A price of 0 or less shows FREE. A priced character costs nothing once its
        // IsPurchased_Player flag is 1.
        if (model.players[index].price > 0)
        {
            // Chưa mua
            if (PlayerPrefs.GetInt("IsPurchased_Player" + index) != 1)
            {
                playerPrice.text = model.players[index].price.ToString() + " coins";
                costPlayer = model.players[index].price;
            }
            else
            {
                playerPrice.text = "PURCHASED";
            }
        }
        else
        {
            playerPrice.text = "FREE";
        }

        SetLayer(g);
        return g;
    }

    private void SetLayer(GameObject g)
    {
        SpriteRenderer[] list = g.GetComponentsInChildren<SpriteRenderer>();
        foreach (SpriteRenderer r in list)
        {
            // Moving every sprite to the UI sorting layer makes the preview draw together with the
            // interface.
            r.sortingLayerName = "UI";
        }
    }
}

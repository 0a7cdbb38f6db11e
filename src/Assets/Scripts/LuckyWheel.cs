/*
 * Runs a one-shot prize wheel panel. ShowPanel resets the view and pushes it as a dialog.
 * StartButton sets a target angle and speed, and FixedUpdate turns the wheel toward that target
 * each physics step while naming the slice under the pointer. When the target is reached,
 * FixedUpdate grants the last matched item: coins go into the stored total, or a gun id is saved
 * for later use. It then shows the close button, whose handler pops the dialog and reports back
 * through OnClosed. The field angle doubles as the spin flag: a positive value means a spin is
 * running, and -1 means idle.
 */
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;

// Lucky Wheel - Raffle - Số may mắn
public class LuckyWheel : MonoBehaviour
{
    /// <summary>
    /// Angle turned so far in the current spin, in degrees, counted from zero without wrapping.
    /// </summary>
    private float currentAngle;
    /// <summary>
    /// Target angle of the spin. FixedUpdate only moves the wheel while this is positive and sets
    /// it back to -1 when the spin ends.
    /// </summary>
    private float angle = -1;
    /// <summary>
    /// Rotation speed in degrees per second. It starts at 500 and decays toward a floor of 5, so
    /// the wheel always reaches its target.
    /// </summary>
    private float angleSpeed;
    public GameObject wheel;
    public GameObject indicatior;
    public GameObject coinBag;
    public GameObject gunImage;
    public GameObject startButton;
    public GameObject closeButton;
    /// <summary>
    /// Each item covers the slice from fromAngle up to but not including toAngle, measured on the 0
    /// to 360 wheel angle.
    /// </summary>
    public LuckyItem[] items;
    public Text titleText;
    public Image userImage;
    public Text userNameText;
    // Item được chọn may mắn
    private int currentItem;
    // Event when this panel close
    public UIEventHandler OnClosed;

    // Use this for initialization
    void Start()
    {
        startButton.SetActive(true);
        closeButton.SetActive(false);
    }

    public void ShowPanel(UIEventHandler OnClosed)
    {
        this.OnClosed = OnClosed;
        startButton.SetActive(true);
        closeButton.SetActive(false);
        if (FBManager.IsLoged)
        {
            userNameText.gameObject.SetActive(true);
            userNameText.text = FBManager.fbUserName;
            StartCoroutine(FBManager.GetMyImage(userImage));
        }
        else
        {
            userImage.sprite = PlayerController.Instance.GetPlayerInfo().funFace;
            userNameText.gameObject.SetActive(false);
        }
        indicatior.SetActive(true);
        wheel.SetActive(true);
        coinBag.SetActive(false);
        gunImage.SetActive(false);
        titleText.text = "PLEASE PRESS START!";
        UIManager.Instance.ShowDialog(gameObject, false, "ShowPanel", "HidePanel", false);
    }

    public void StartButton()
    {
        startButton.SetActive(false);
        // Eight full turns plus a random offset, so the target lies between 2880 and 3240 degrees
        // and only the offset decides the prize.
        angle = 360 * 8 + Random.Range(0f, 360f);
        currentAngle = 0;
        angleSpeed = 500f;
        AudioManager.Instance.PlayLongEffect("luckyrotate");
    }

    public void CloseButton()
    {
        AudioManager.Instance.Play("click1", 1);
        UIManager.Instance.HideDialog();
        // Báo là vòng quay đã đóng
        OnClosed(gameObject);
    }

    private void FixedUpdate()
    {
        if (angle > 0)
        {
            // MoveTowards never overshoots, so currentAngle lands exactly on angle and the
            // distance test below can end the spin.
            currentAngle = Mathf.MoveTowards(currentAngle, angle, Time.deltaTime * angleSpeed);
            wheel.transform.rotation = Quaternion.Euler(0f, 0f, currentAngle);
            // Wrapping to 0 to 360 lets the slice ranges match on every turn; for example, 2950
            // degrees gives 70. If no slice covers the angle, currentItem keeps its previous
            // value.
            float realAngle = currentAngle % 360;
            for (int i = 0; i < items.Length; i++)
            {
                if (items[i].fromAngle <= realAngle && realAngle < items[i].toAngle)
                {
                    if (items[i].itemType == LuckyItemType.Gun)
                    {
                        titleText.text = items[i].itemType.ToString() + ":" + items[i].data;
                    }
                    else if (items[i].itemType == LuckyItemType.Coin)
                    {
                        titleText.text = items[i].data + " coins";
                    }
                    else
                    {
                        titleText.text = string.Empty;
                    }
                    currentItem = i;
                }
            }

            float distance = Mathf.Abs(currentAngle - angle);
            if (angleSpeed > 5)
            {
                // The step grows with the angle already turned, so braking is gentle early and
                // strong late. At 2500 degrees the speed drops by 0.5 per step, and at 3000
                // degrees by 0.6, never going below 5.
                angleSpeed = Mathf.MoveTowards(angleSpeed, 5f, currentAngle / 5000);
            }
            if (distance <= 0.01f)
            {
                angle = -1;
                indicatior.SetActive(false);
                wheel.SetActive(false);
                AudioManager.Instance.StopLongEffect("luckyrotate");
                titleText.text = "CONGRATULATIONS!\r\nYOU GOT:";
                if (items[currentItem].itemType == LuckyItemType.Coin)
                {
                    // HitCoin's effect is measured as the change in the in-game coin count, and
                    // only that difference is added to the saved TOTAL_COIN.
                    int coinBefore = GameManager.Instance.GetInGameCoin();
                    GameManager.Instance.HitCoin(items[currentItem].data);
                    PlayerPrefs.SetInt("TOTAL_COIN", PlayerPrefs.GetInt("TOTAL_COIN", 0) + GameManager.Instance.GetInGameCoin() - coinBefore);
                    GameManager.Instance.UpdateTotalCoin();
                    // The scale starts at zero so the Scalling animation grows the bag into view.
                    coinBag.transform.localScale = Vector2.zero;
                    coinBag.SetActive(true);
                    coinBag.GetComponent<Animator>().Play("Scalling");
                    coinBag.GetComponentInChildren<Text>().text = items[currentItem].data + " coins";

                    AudioManager.Instance.Play("getluckyitem", 1);
                }
                else if (items[currentItem].itemType == LuckyItemType.Gun)
                {
                    gunImage.transform.localScale = Vector2.zero;
                    gunImage.SetActive(true);
                    gunImage.GetComponentInChildren<Text>().text = "Gun " + items[currentItem].data;
                    // The gun prize is stored as the item's data number in text form, under the
                    // same key the store reads to pick the current gun.
                    PlayerPrefs.SetString("GUN_ID", items[currentItem].data.ToString());

                    AudioManager.Instance.Play("getluckyitem", 1);
                }
                else
                {
                    titleText.text = "I'M SORRY!\r\nYOU ARE NOT LUCKY AT THIS TIME!";
                    AudioManager.Instance.Play("falling", 1);
                }
                closeButton.SetActive(true);
            }
        }
    }
}

[System.Serializable]
public class LuckyItem
{
    public LuckyItemType itemType;
    public float fromAngle;
    public float toAngle;
    public int data;
}

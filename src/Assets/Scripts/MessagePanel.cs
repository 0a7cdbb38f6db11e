/*
 * Shows a text message as a dialog on a caller's MenuBase stack, optionally with a buy button that
 * removes the message and starts in-app purchase setup. The parent passed to ShowPanel is kept so
 * the close and buy buttons act on the same stack.
 */
using UnityEngine;
using UnityEngine.UI;

public class MessagePanel : MonoBehaviour
{
    public Text msgText;
    public GameObject buyButton;
    public UIEventHandler OnClosed;
    private MenuBase parent;

    // Singleton for this panel
    private static MessagePanel _Instance;
    public MessagePanel()
    {
        _Instance = this;
    }

    void Awake()
    {
        _Instance = this;
    }

    public static MessagePanel Instance
    {
        get
        {
            return _Instance;
        }
    }

    public void OnBuyButtonClick()
    {
        AudioManager.Instance.Play("click1", 1);
        // Removing rather than hiding keeps the dialog beneath hidden while the purchase flow
        // takes over.
        parent.RemoveCurrentDialog();
        IABManager.Instance.gameObject.SetActive(true);
        IABManager.Instance.Initialize();
    }

    public void ShowPanel(string message, bool isBuyButton, MenuBase parent)
    {
        this.parent = parent;
        buyButton.SetActive(isBuyButton);
        msgText.text = message;
        parent.ShowDialog(gameObject, false, "ShowPanel", "HidePanel", false);
    }

    public void HidePanel()
    {
        parent.HideDialog();
    }

}

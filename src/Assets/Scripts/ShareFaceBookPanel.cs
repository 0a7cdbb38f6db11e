/*
 * Lets a player post a screenshot with a status message. ShowPanel fills in the user name, avatar
 * and a sprite preview of the texture, then pushes the dialog onto UIManager's stack. OnSendButton
 * starts the FBManager share coroutine, whose callback only records success or failure in
 * shareStatus. Update turns that status into a message dialog and resets it to 0, so each message
 * appears once.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShareFaceBookPanel : MonoBehaviour
{
    private static ShareFaceBookPanel _Instance;
    public InputField statusText;
    public Image imgShare;
    // 0: default, 1: success, 2: error
    private byte shareStatus;
    public Text userName;
    public Image userAvatar;
    private Texture2D screenTexture;
    private int level;

    public ShareFaceBookPanel() {
        _Instance = this;
    }

    public static ShareFaceBookPanel Instance
    {
        get
        {
            return _Instance;
        }
    }

    void Start()
    {
        _Instance = this;
    }

    void OnEnable()
    {
        _Instance = this;
    }

    public void ShowPanel(Texture2D texture, Sprite avatar, int level)
    {
        userName.text = FBManager.fbUserName;
        userAvatar.sprite = avatar;
        screenTexture = texture;
        this.level = level;
        // The sprite covers the whole texture, with a centered pivot.
        imgShare.sprite = Sprite.Create(texture, new Rect(0.0f, 0.0f, texture.width, texture.height), new Vector2(0.5f, 0.5f));
        UIManager.Instance.ShowDialog(gameObject, false, "ShowPanel", "HidePanel", false);
    }

    private void OnFinishedShared(object result)
    {
        bool isSuccess = (bool)result;
        if (isSuccess)
        {
            shareStatus = 1;
        }
        else {
            shareStatus = 2;
        }
    }

    public void CancelButton()
    {
        UIManager.Instance.HideDialog();
    }

    void Update()
    {
        if (shareStatus == 1)
        {
            shareStatus = 0;
            // The share dialog is removed without re-showing the one beneath, and the message is
            // then pushed in its place.
            UIManager.Instance.RemoveCurrentDialog();
            MessagePanel.Instance.ShowPanel("Your screen has been shared!", false, UIManager.Instance);
        }
        else if (shareStatus == 2)
        {
            shareStatus = 0;
            UIManager.Instance.RemoveCurrentDialog();
            MessagePanel.Instance.ShowPanel("Opp!There is problem with share feature.", false, UIManager.Instance);
        }
    }

    public void OnSendButton()
    {
        // The second argument is built from the level number; for example, level 3 gives
        // HEROES_SHOOTER_LEVEL_3.
        StartCoroutine(FBManager.SharedScreen(statusText.text, "HEROES_SHOOTER_LEVEL_" + level, screenTexture, OnFinishedShared));
    }

}

/*
 * Level-complete dialog showing earned and total coins and the defeated text. When FBManager
 * reports a login, it shows the user's name, picture and share button. Sharing captures the screen
 * into a texture and passes it, with the picture and the 1-based level number, to
 * ShareFaceBookPanel. Without a login, the player's funFace sprite is shown and sharing is hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelCompletedPanel : MonoBehaviour
{
    public Text coinText;
    public Text totalCoinText;
    public Text enemyText;
    public GameObject shareFaceBookButton;
    public Image userImage;
    public Text userNameText;

    public void OnSharedFaceBookClick()
    {
        int level = GameManager.Instance.GetCurrentLevelIndex();

        int screenWidth = Screen.width;
        int screenHeight = Screen.height;
        // The texture is the full screen size, in RGB24 format, without mipmaps.
        Texture2D Screenshot = new Texture2D(screenWidth, screenHeight, TextureFormat.RGB24, false);

        // Read screen contents into the texture
        Screenshot.ReadPixels(new Rect(0, 0, screenWidth, screenHeight), 0, 0);
        // Apply uploads the read pixels so the texture can be displayed.
        Screenshot.Apply();



        // level + 1 turns the zero-based level index into the number shown to the player.
        ShareFaceBookPanel.Instance.ShowPanel(Screenshot, userImage.sprite, level + 1);
      

    }

    public void ShowPanel(string defeatedText)
    {
        coinText.text = GameManager.Instance.GetInGameCoin().ToString();
        totalCoinText.text = GameManager.Instance.GetTotalCoin().ToString();
        enemyText.text = defeatedText;
        UIManager.Instance.ShowDialog(gameObject, false, "ShowPanel", "HidePanel", false);

        if (FBManager.IsLoged)
        {
            shareFaceBookButton.SetActive(true);
            userNameText.gameObject.SetActive(true);
            userNameText.text = FBManager.fbUserName;
            StartCoroutine(FBManager.GetMyImage(userImage));
        }
        else
        {
            userImage.sprite = PlayerController.Instance.GetPlayerInfo().funFace;
            userNameText.gameObject.SetActive(false);
            shareFaceBookButton.SetActive(false);
        }
    }

}

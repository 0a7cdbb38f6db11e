/*
 * Offers to resume a level from its saved checkpoint. Accept takes the shown cost from TOTAL_COIN
 * and loads the game scene, while Reset clears the level's save point and loads the scene for
 * free; both call OnLoadGame first.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class PlayCheckPointPanel : MonoBehaviour
{
    public Text costText;
    private int lvIndex;
    private int cost;
    public UIEventHandler OnLoadGame;

    public void ShowPanel(int cost, int level)
    {
        costText.text = cost.ToString();
        // The dialog goes onto the first MenuBase found in the scene.
        FindObjectOfType<MenuBase>().ShowDialog(gameObject, false, "ShowPanel", "HidePanel", false);
        lvIndex = level;
        this.cost = cost;
    }

    public void Accept()
    {
        if (OnLoadGame != null)
        {
            OnLoadGame(gameObject);
        }
        PlayerPrefs.SetInt("TOTAL_COIN", PlayerPrefs.GetInt("TOTAL_COIN", 0) - cost);
        SceneManager.LoadScene("MainGame");
    }

    public void Reset()
    {
        GameManager.ResetSavePointStatic(lvIndex);
        if (OnLoadGame != null)
        {
            OnLoadGame(gameObject);
        }
        SceneManager.LoadScene("MainGame");
    }
}

/*
 * Charges a freeze power-up from collected coins and shows the charge as percent text and image
 * fill. Once the charge is full, a click calls PlayerController.OnFrozen(timeEffect), and the
 * gauge drains over timeEffect seconds before it can charge again. isEnabled means charged and
 * waiting for a click, and isFrozen means the effect is running; coins are ignored in both states.
 */
using UnityEngine;
using UnityEngine.UI;

public class FrozenItem : MonoBehaviour {

    public Image imageValue;
    public Image imageIcon;
    public Text text;
    public int coinToEnabled = 60;
    public float timeEffect = 3f;

    public Color colorValue;
    public Color colorActive;

    float timeFrozen;
    int coinCount;
    bool isEnabled;
    bool isFrozen;

    void Awake()
    {
        imageValue.color = colorValue;
        imageValue.fillAmount = 0;
    }

    public void IncreaseFrozen(int count)
    {
        if (isEnabled) return;
        if (isFrozen) return;

        coinCount += count;

        // Coins above the threshold are dropped. For example, 55 + 10 with a threshold of 60
        // enables the item and resets the count to 0.
        if (coinCount >= coinToEnabled)
        {
            coinCount = 0;
            isEnabled = true;
            imageValue.fillAmount = 1;
            text.text = "100";
        }
        else
        {
            // For example, 45 of 60 coins gives 0.75, which shows "75".
            float result = coinCount / (float)coinToEnabled;
            text.text = Mathf.RoundToInt(result * 100).ToString();
            imageValue.fillAmount = result;
        }
    }

    public void OnClick()
    {
        if (isEnabled)
        {
            imageValue.color = colorActive;
            isEnabled = false;
            isFrozen = true;
            timeFrozen = 0;

            PlayerController.Instance.OnFrozen(timeEffect);
        }
    }

    void Update()
    {
        if (isFrozen)
        {
            timeFrozen += Time.deltaTime;

            if(timeFrozen >= timeEffect)
            {
                imageValue.color = colorValue;
                imageValue.fillAmount = 0;
                text.text = "0";
                isFrozen = false;
            }
            else
            {
                // The gauge drains from 1 to 0. With timeEffect 3 and 1.5 s elapsed, it shows
                // "50".
                float result = (timeEffect - timeFrozen) / timeEffect;
                text.text = Mathf.RoundToInt(result * 100).ToString();
                imageValue.fillAmount = result;
            }
        }
    }
}

/*
 * Counts elapsed time from zero up to totalTime once StartRun is called, showing the remaining
 * whole seconds as text and the elapsed fraction as the image fill. When it reaches the end it
 * goes idle and invokes OnFinished with its own GameObject. A negative currentTime means the clock
 * is idle.
 */
using UnityEngine;
using UnityEngine.UI;

public class Clock : MonoBehaviour {

    public float totalTime;
    public Image valueImage;
    public Text textValue;

    /// <summary>
    /// -1 means not running, and Update does nothing while the value is negative.
    /// </summary>
    public float currentTime = -1;
    public UIEventHandler OnFinished;
    public void StartRun()
    {
        currentTime = 0;
        textValue.text = Mathf.RoundToInt(totalTime - currentTime).ToString();
        valueImage.fillAmount = currentTime / totalTime;
    }

    public float GetFillAmount()
    {
        // An idle clock reports a full fill of 1.
        if (currentTime < 0) return 1;
        return currentTime / totalTime;
    }

    public void MoveToEnd()
    {
        // The next Update sees currentTime >= totalTime and runs the finish path, including
        // OnFinished.
        currentTime = totalTime;
    }

	void Update () {
        if (currentTime >= 0)
        {
            currentTime += Time.deltaTime;
            int delta = Mathf.RoundToInt(totalTime - currentTime);
            // Above 60 seconds the text shows m:ss, so 125 becomes "2:05". Exactly 60 or less
            // shows plain seconds, such as "60".
            if (delta > 60)
            {
                string last = (delta % 60).ToString();
                textValue.text = (delta / 60).ToString() + ":" + (last.Length == 1 ? "0" : string.Empty) + last;
            }
            else
            {
                textValue.text = delta.ToString();
            }
            valueImage.fillAmount = currentTime / totalTime;
            if (currentTime >= totalTime)
            {
                // The clock is reset to idle before the handler runs, so a handler that calls
                // StartRun starts a fresh run.
                currentTime = -1;
                if (OnFinished != null)
                {
                    OnFinished.Invoke(this.gameObject);
                }
            }
        }
	}
}

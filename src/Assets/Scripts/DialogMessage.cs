/*
 * Types out each message of a LevelInstruction one character every 0.05 s while playing a looping
 * typing sound and a speaking animation. After each message it waits that message's time before
 * moving on. After the last message it invokes OnFinishDialog and deactivates itself. index
 * selects the message, and indexWord is the count of characters already shown, with -1 meaning the
 * message has not started.
 */
using UnityEngine;
using UnityEngine.UI;

public class DialogMessage : MonoBehaviour {

    private static DialogMessage _instance;
    public static DialogMessage Instance { get { return _instance; } }

    public Animator animator;

    public UIEventHandler OnFinishDialog;
    public LevelInstruction instruction;
    public Text msgText;
    float timeSleep;

    int index = -1, indexWord = -1;

    public DialogMessage()
    {
        _instance = this;
    }

    void Awake()
    {
        _instance = this;
        // The object starts hidden; StartDialog activates it, and Update runs only while it is
        // active.
        gameObject.SetActive(false);
    }

    public void StartDialog(LevelInstruction lvI)
    {
        gameObject.SetActive(true);

        instruction = lvI;
        index = 0;
        indexWord = -1;
    }
    public void NextMsg()
    {
        // Skipping ahead resets indexWord so the next message starts again with the speaking
        // trigger and a new typing loop.
        index++;
        indexWord = -1;
        AudioManager.Instance.StopPlay("typing");
    }
    void Update()
    {
        // timeSleep serves as both the delay between characters and the pause after a finished
        // message.
        if (timeSleep > 0)
        {
            timeSleep -= Time.deltaTime;
        }
        else
        {
            if (index >= 0 && index < instruction.Infos.Count)
            {
                if (indexWord == -1)
                {
                    animator.SetTrigger("Speaking");
                    // Loop -1 plays the typing sound on a looping source until StopPlay("typing").
                    AudioManager.Instance.Play("typing", -1);
                    indexWord = 0;
                }
                // For "Hi", one frame shows "H" and a later one "Hi"; indexWord then equals the
                // length, so the message is complete.
                msgText.text = instruction.Infos[index].message.Substring(0, indexWord + 1);
                indexWord++;
                timeSleep = 0.05f;
                if (indexWord >= instruction.Infos[index].message.Length)
                {
                    indexWord = -1;
                    timeSleep = instruction.Infos[index].time;
                    animator.SetTrigger("Normal");
                    AudioManager.Instance.StopPlay("typing");
                    index++;
                }
            }
            else
            {
                // This branch is also reached when NextMsg pushes index past the last message.
                OnFinishDialog.Invoke(gameObject);
                gameObject.SetActive(false);
            }
        }
    }
}

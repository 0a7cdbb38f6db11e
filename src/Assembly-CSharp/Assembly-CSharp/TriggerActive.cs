using UnityEngine;

public class TriggerActive : MonoBehaviour
{
    public bool activeOnce = true;
    public string activeSound = string.Empty;
    public bool isActive = false;
    public float activeDelay = 0;
    public int loopSound = 1;
    AudioSource audio;

    /// <summary>
    /// Ignored while already active. The collider may be null, as when TriggerOnDead calls it.
    /// </summary>
    public virtual void OnActive(Collider2D collider)
    {
        if (isActive) return;
        //Set the trigger can't be picked up
        if (activeOnce && collider!=null && collider.gameObject.tag == "Trigger")
        {
            // Untagging stops the same trigger from being picked up again. It is also moved up to
            // its grandparent.
            collider.gameObject.tag = "Untagged";
            //Change the parent
            collider.gameObject.transform.SetParent(collider.transform.parent.parent);

        }

        if (collider != null)
        {
            var animator = collider.GetComponent<Animator>();
            if (animator != null)
            {
                animator.SetTrigger("Pressed");
            }
        }

        //Dont delay on first time press (player feel slow down)
        if (activeDelay == 0)
        {
            // A zero delay runs at once instead of through Invoke.
            ActiveDelay();
        }
        else
            this.Invoke("ActiveDelay", activeDelay);
    }

    public virtual void OnDeActive()
    {
        isActive = false;
        //Stop sound if we're playing. Right now we won't stop sound if it's auto-stop (not loop forever)
        if (activeSound.Length > 0 && loopSound < 0)
        {
            if (audio != null)
                audio.Stop();
            else AudioManager.Instance.StopPlay(activeSound);
        }
    }

    void ActiveDelay()
    {
        // Guards against a pending Invoke firing after activation already happened.
        if (isActive) return;
        isActive = true;
        // Play sound
        if (activeSound.Length > 0)
        {
            // Play sound Clip first if it exists. Else, Play in the AudioManager
            audio = GetComponent<AudioSource>();
            // An AudioSource on this object is used first. Otherwise AudioManager plays the sound.
            if (audio != null)
                AudioManager.Instance.PlayClip(audio, activeSound, loopSound);
            else AudioManager.Instance.Play(activeSound, loopSound);
        }
    }
}

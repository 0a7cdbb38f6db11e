/*
 * Targets the player at Awake with no gun, so PlayerController.Instance must already exist, then
 * plays fireSound if one is set.
 */
using UnityEngine;

public class RocketEnemy : Bullet {
    public string fireSound = string.Empty;
    void Awake()
    {
        Init(direction, null, PlayerController.Instance.gameObject);
        if(fireSound.Length > 0)
        {
			AudioManager.Instance.Play(fireSound, 1);
        }

    }
}

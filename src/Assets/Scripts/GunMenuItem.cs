/*
 * Fills one store row for a gun from a StoreItem and reports clicks through OnGunSelected, passing
 * its own GameObject.
 */
using UnityEngine;
using UnityEngine.UI;

public class GunMenuItem : MonoBehaviour {

    public string gunId;
    public int gunIndex;
    public Image icon;
    public Image bg;
    public Text nameText;
    public Text speedText;
    public Text damageText;
    public Text priceText;
    public Text descText;

    public UIEventHandler OnGunSelected;

    public void OnClick()
    {
        if(OnGunSelected != null)
        {
            OnGunSelected.Invoke(this.gameObject);
        }
    }

    public void UpdateInfo(StoreItem item)
    {
        icon.sprite = item.icon;
        nameText.text = item.name;
        Gun gun = item.prefab.GetComponent<Gun>();
        // gun.speed is treated as seconds per shot, so 0.25 shows "4/s".
        speedText.text = Mathf.RoundToInt(1 / gun.speed).ToString() + "/s";
        damageText.text = gun.bullet.GetComponent<BulletBase>().GetDamage().ToString();
        // A zero price shows FREE even when this gun is the one saved under GUN_ID.
        if (item.price == 0)
        {
            priceText.text = "FREE";
        }
        else if(PlayerPrefs.GetString("GUN_ID") == gun.id)
        {
            priceText.text = "USED";
        }
        else
        {
            priceText.text = item.price + " coins";
        }

        descText.text = item.desc;

    }
}

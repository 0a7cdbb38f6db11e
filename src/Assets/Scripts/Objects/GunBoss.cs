/*
 * With probability about extraRatio it picks uniformly among bullets plus extrasbullet when set,
 * e.g. three bullets and an extra give a quarter each. Otherwise it uses the base bullet.
 */
using UnityEngine;

public class GunBoss : Gun {
	public GameObject[] bullets;

	protected override GameObject GetBullet ()
	{
		GameObject cbullet = bullet;
		if (extrasbullet != null || bullets.Length > 0) {
			if (Random.Range(0.0f, 1.0f) >= 1 - extraRatio) {
				if(bullets.Length > 0)
				{
                    int i = Random.Range(0, extrasbullet != null ? bullets.Length + 1 : bullets.Length);
                    Debug.Log(i);
					if(i == bullets.Length)
					{
						cbullet = extrasbullet;
					}
					else 
					{
						cbullet = bullets[i];
					}
				}
				else 
				{
					cbullet = extrasbullet;
				}
			}
		}
		return cbullet;
	}
}

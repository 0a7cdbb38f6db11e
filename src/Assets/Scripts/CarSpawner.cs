/*
 * Spawns the car prefab under this object's parent at its position, mirrors it on x when toggle is
 * set, then removes only this component.
 */
using UnityEngine;

public class CarSpawner : MonoBehaviour
{
    public GameObject carPrefab;
    public bool toggle;
    // Start is called before the first frame update
    void Start()
    {
        GameObject car = Instantiate(carPrefab, transform.parent);
        car.transform.position = transform.position;
        if (toggle)
        {
            car.transform.localScale = new Vector3(-car.transform.localScale.x, car.transform.localScale.y, car.transform.localScale.z);
        }
        Destroy(this);
    }
}

/*
 * Destroys its object once its renderer is seen by no camera.
 */
using UnityEngine;

public class DestroyInvisible : MonoBehaviour
{
    void OnBecameInvisible()
    {
        Destroy(this.gameObject);
    }
}

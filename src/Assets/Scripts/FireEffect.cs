/*
 * Scales a particle system's start size by a 0..1 level. Awake records the starting size as the
 * minimum, and SetLevel lerps from it to 0.8, so level 0.5 gives halfway.
 */
using UnityEngine;

public class FireEffect : MonoBehaviour
{
    private ParticleSystem ps;
    private float degree;
    private ParticleSystem.MinMaxCurve currentSize;
    private float minValue = 0.04f;
    private float maxValue = 0.8f;

    void Awake()
    {
        ps = GetComponent<ParticleSystem>();
        currentSize = ps.main.startSize;
        minValue = currentSize.constant;
    }

    public void SetLevel(float degree)
    {               
        var main = ps.main;       
        ParticleSystem.MinMaxCurve size = currentSize;
        size.constant = Mathf.Lerp(minValue, maxValue, degree);
        main.startSize = size;
        this.degree = degree;
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}

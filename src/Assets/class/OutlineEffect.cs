/*
 * Draws a colored outline around a child sprite through the "Sprites/Outline" shader and can make
 * it blink for a set time. When isBlinkAtStart is set, OnEnable assigns the material and starts a
 * 2-second blink with half-second phases. Update then toggles the outline at each interval until
 * the duration runs out, and then turns it off. Width, color and the on/off flag go through a
 * MaterialPropertyBlock, so they are set per renderer without changing the shared material.
 */
using UnityEngine;

public class OutlineEffect : MonoBehaviour
{
    public float OutlineWidth = 1f;
    public Color GlowColor;

    public bool isBlinkAtStart = true;

    private float startTime;
    private float timeBlink;
    private float timeToBlink;
    private bool isRunning;
    private bool isBlink;
    
    private Material sharedOutlineMaterial;
    private SpriteRenderer spriteRenderer;
    private MaterialPropertyBlock materialProperties;

    void OnEnable()
    {
        if (!sharedOutlineMaterial)
            sharedOutlineMaterial = new Material(Shader.Find("Sprites/Outline"));
        
        spriteRenderer = GetComponentInChildren<SpriteRenderer>();
        spriteRenderer.sharedMaterial = sharedOutlineMaterial;
        materialProperties = new MaterialPropertyBlock();
        if(isBlinkAtStart)
           StartOutline(2, 0.5f);
    }

    public void StopOutline()
    {
        SetMaterialProperties(false);
        isRunning = false;
    }

    /// <summary>
    /// A time of zero or less shows the outline steadily without blinking; calls made while a blink
    /// is running are ignored.
    /// </summary>
    public void StartOutline(float time, float timeBlink)
    {
        if (isRunning)
            return;
        this.timeBlink = timeBlink;
        if (time <= 0)
            SetMaterialProperties(true);
        else
        {
            timeToBlink = time;
            startTime = Time.timeSinceLevelLoad;
            isRunning = true;
        }
    }

    void SetMaterialProperties(bool isOutlineEnabled)
    {
        // Reading the block first keeps any other properties already set on the renderer.
        spriteRenderer.GetPropertyBlock(materialProperties);
        materialProperties.SetFloat("_IsOutlineEnabled", isOutlineEnabled ? 1f : 0f);
        materialProperties.SetColor("_OutlineColor", GlowColor);
        materialProperties.SetFloat("_OutlineSize", OutlineWidth);
        spriteRenderer.SetPropertyBlock(materialProperties);
    }

    void Update()
    {
        if (isRunning)
        {
            // Example: a timeBlink of 0.5 flips the outline about every half second, and the first
            // flip applies the initial isBlink value, false.
            if (Time.timeSinceLevelLoad - startTime > timeBlink)
            {
                SetMaterialProperties(isBlink);
                isBlink = !isBlink;
                startTime = Time.timeSinceLevelLoad;
            }                
            timeToBlink -= Time.deltaTime;
            
            // When the duration ends, the outline is left off.
            if (timeToBlink < 0)
            {
                isBlink = false;
                SetMaterialProperties(isBlink);
                isRunning = false;
            }
        }
    }
}

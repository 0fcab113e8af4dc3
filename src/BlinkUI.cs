/*
 * Makes a set of UI graphics flash by flipping their enabled flag every blinkDelay seconds while
 * IsBlinking is true.
 */
using UnityEngine;
using UnityEngine.UI;

public class BlinkUI : MonoBehaviour
{
    [SerializeField] MaskableGraphic[] blinkingUiComponents;
    [SerializeField] private float blinkDelay = 0.5f;
    private bool isBlinking = false;
    private float nextToggleTime;

    public bool IsBlinking
    {
        get
        {
            return isBlinking;
        }
        // Turning blinking on waits one full blinkDelay before the first flip. Turning it off
        // re-enables every graphic, so none stays hidden mid-blink.
        set
        {
            isBlinking = value;
            if (isBlinking)
            {
                nextToggleTime = Time.time + blinkDelay;
            }
            else
            {
                foreach (var item in blinkingUiComponents)
                    item.enabled = true;
            }
        }
    }

    void Start()
    {
        if (blinkingUiComponents.Length < 1)
        {
            Debug.LogError("Не указан компонент, который должен мигать");
        }
    }

    void FixedUpdate()
    {
        // This runs in FixedUpdate, so flips land on physics steps and intervals round up to the
        // fixed timestep.
        if (isBlinking && nextToggleTime < Time.time)
        {
            foreach (var item in blinkingUiComponents)
                item.enabled = !item.enabled;
            
            nextToggleTime = Time.time + blinkDelay;
        }
    }
}

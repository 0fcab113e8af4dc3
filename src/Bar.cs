/*
 * Wraps one UI row made of a slider, a name label, a buy button and a price label, all found by
 * child path in OnEnable. Value, Name and Price read and write those widgets directly, so OnEnable
 * must have run first. SetBarRange keeps the limits in fields, so a row that is enabled later
 * still applies them.
 */
using UnityEngine;
using UnityEngine.UI;

public class Bar : MonoBehaviour
{
    private Slider slider;
    private Text barName;
    private GameObject buyButton;
    private Text price;
    private Image fillAvilable;

    private float minValue;
    private float maxValue = 10;
    private float maxValue2 = 10;

    #region Properties
    public float Value
    {
        get
        {
            return slider.value;
        }
        set
        {
            slider.value = value;
        }
    }

    public string Name
    {
        get
        {
            return barName.text;
        }
        set
        {
            barName.text = value;
        }
    }

    /// <summary>
    /// The price lives only as label text, so reading it parses that text back. Any non-numeric
    /// text makes int.Parse throw.
    /// </summary>
    public int Price
    {
        get
        {
            return int.Parse(price.text);
        }
        set
        {
            price.text = value.ToString();
        }
    }

    #endregion

    private void OnEnable()
    {
        // These paths must match the child hierarchy exactly. A missing child makes Find return
        // null, and the GetComponent call on it then throws.
        slider = transform.Find("Bar").GetComponent<Slider>();
        barName = transform.Find("ParamText").GetComponent<Text>();
        buyButton = transform.Find("BuyButton").gameObject;
        price = transform.Find("UpgradePrice/Text").GetComponent<Text>();
        fillAvilable = transform.Find("Bar/Fill Area/FillAdd").GetComponent<Image>();
        slider.minValue = minValue;
        slider.maxValue = maxValue;
    }

    public void SetBarRange(float min, float max, float maxValue2)
    {
        minValue = min;
        maxValue = max;
        // Before OnEnable the slider is unset, so only the fields are stored. OnEnable applies the
        // stored limits later, but not the fill.
        if (slider != null)
        {
            slider.minValue = minValue;
            slider.maxValue = maxValue;
            // The fill is that value's fraction of the slider span. For example, min 0, max 10 and
            // maxValue2 4 give 4 / 10 = 0.4.
            fillAvilable.fillAmount = maxValue2 / (slider.maxValue - slider.minValue);
        }
    }

    public void ShowBuyButton(bool show = true)
    {
        buyButton.SetActive(show);
        // The price label's parent object is shown and hidden together with the button.
        price.transform.parent.gameObject.SetActive(show);
    }
}

/*
 * Runs the taxi shop. On Start it creates one hidden preview instance per prefab under the
 * ShopPreview object, restores ownership and upgrade levels from PlayerPrefs, and reads the saved
 * selection index. Browsing moves currentIndex cyclically and redraws the preview: it swaps
 * cameras and fills the four stat bars, the price and the buttons. BuyTaxi and Upgrade spend
 * GameManager scores, save to keys of the form Taxi_{index}_{field}, and redraw. Start must run
 * before the other methods, because it creates the taxis and owned arrays they index.
 */
using UnityEngine;
using UnityEngine.UI;

public class Storage : MonoBehaviour
{
    [SerializeField]
    GameObject[] taxiPrefabs;

    /// <summary>
    /// Runtime instances; taxis, taxiPrefabs and owned all share the same index.
    /// </summary>
    GameObject[] taxis;

    [Header("Cameras"), SerializeField]
    GameObject mainCamera;
    [SerializeField]
    GameObject previewCamera;

    [Header("Shop UI")]
    [SerializeField]
    private Text ScoreText;
    [SerializeField]
    private GameObject buyButton;
    [SerializeField]
    private GameObject playButton;
    [SerializeField]
    private GameObject carPrice;
    [SerializeField]
    private Text taxiName;

    [SerializeField]
    private Bar speedBar;
    [SerializeField]
    private Bar brakeBar;
    [SerializeField]
    private Bar steeringBar;
    [SerializeField]
    private Bar prestigeBar;

    [SerializeField]
    private int maxUpgradeLevel = 7;
    [SerializeField]
    private int maxPrameterValue = 10;

    /// <summary>
    /// Index of the taxi being shown or selected; this class reads CurrentTaxiIndex but never
    /// writes it.
    /// </summary>
    int currentIndex;

    bool[] owned;

    /// <summary>
    /// Counts successful upgrades in memory only; see the check at the end of Upgrade.
    /// </summary>
    int upgradeAds;

    private static Storage instance;
    /// <summary>
    /// Found with FindObjectOfType on first access and cached; it stays null if the scene has no
    /// Storage.
    /// </summary>
    public static Storage Instance {
        get { 
            if (instance == null)
            {
                instance = FindObjectOfType<Storage>();
            }
            return Storage.instance; 
        }
    }

	// Use this for initialization
	void Start ()
    {
        // Written before the loop so taxi 0 passes the HasKey test and gets its saved upgrade
        // levels loaded.
        PlayerPrefs.SetInt("Taxi_0_owned", 1);

        Transform place = GameObject.Find("ShopPreview").transform;
        owned = new bool[taxiPrefabs.Length];
        taxis = new GameObject[taxiPrefabs.Length];
        Car carData = null;
        for (int i = 0; i < taxiPrefabs.Length; i++)
        {
            taxis[i] = Instantiate(taxiPrefabs[i], Vector3.zero, Quaternion.identity);
            // Passing false keeps the prefab's local transform, so each taxi sits relative to the
            // preview anchor.
            taxis[i].transform.SetParent(place, false);
            taxis[i].SetActive(false);
            // Replaces the "(Clone)" suffix that Instantiate adds.
            taxis[i].name = taxiPrefabs[i].name;

            // Ownership depends only on whether the key exists, not on its stored value.
            if (PlayerPrefs.HasKey("Taxi_" + i + "_owned"))
            {
                owned[i] = true;
                carData = taxis[i].GetComponent<Car>();

                // Only owned taxis load saved levels; unowned ones keep the levels set on the
                // prefab.
                carData.speed.level = PlayerPrefs.GetInt("Taxi_" + i + "_speed", 0);
                carData.brake.level = PlayerPrefs.GetInt("Taxi_" + i + "_brake", 0);
                carData.steering.level = PlayerPrefs.GetInt("Taxi_" + i + "_steering", 0);
                carData.prestige.level = PlayerPrefs.GetInt("Taxi_" + i + "_prestige", 0);
            }
            else {
                owned[i] = false;
            }

            
            // The input mode is copied once here, so later changes to isMobileInput do not reach
            // these instances.
            taxis[i].GetComponent<RCCCarControllerV2>().mobileController = GameManager.Instance.isMobileInput;
        }

        owned[0] = true;
        // Used without a range check; it must lie in 0..taxis.Length-1 for the calls that index
        // with it.
        currentIndex = PlayerPrefs.GetInt("CurrentTaxiIndex", 0);
    }

    public GameObject GetTaxiByIndex(int index) {
        return taxis[index];
    }

    /// <summary>
    /// Hides only the two cyclic neighbours, because browsing moves one step at a time. With 4
    /// taxis and index 0 it hides 3 and 1. With a single taxi, both neighbours are the taxi itself,
    /// which is shown again below.
    /// </summary>
    void ShowPreviewbyIndex(int index)
    {
        if (index > 0)
        {
            taxis[index - 1].SetActive(false);
        }
        else {
            taxis[taxis.Length - 1].SetActive(false);
        }
        if (index < taxis.Length - 1)
        {
            taxis[index + 1].SetActive(false);
        }
        else
        {
            taxis[0].SetActive(false);
        }

        var taxi = taxis[index];

        Car carData = taxi.GetComponent<Car>();

        mainCamera.SetActive(false);
        previewCamera.SetActive(true);
        taxi.SetActive(true);

        bool ownedTaxi = owned[index];

        // The upgrade button appears only on an owned taxi whose level is still below
        // maxUpgradeLevel.
        speedBar.ShowBuyButton(ownedTaxi && carData.speed.level < maxUpgradeLevel);
        // The third argument is val + UpgradeMod * maxUpgradeLevel; with val 3, UpgradeMod 1 and
        // the default maxUpgradeLevel 7, it is 10.
        speedBar.SetBarRange(0, maxPrameterValue, carData.speed.val + carData.UpgradeMod * maxUpgradeLevel);
        speedBar.Price = carData.speed.upgradePrice;
        speedBar.Value = carData.Speed;

        brakeBar.ShowBuyButton(ownedTaxi && carData.brake.level < maxUpgradeLevel);
        brakeBar.SetBarRange(0, maxPrameterValue, carData.brake.val + carData.UpgradeMod * maxUpgradeLevel);
        brakeBar.Price = carData.brake.upgradePrice;
        brakeBar.Value = carData.Brake;

        steeringBar.ShowBuyButton(ownedTaxi && carData.steering.level < maxUpgradeLevel);
        steeringBar.SetBarRange(0, maxPrameterValue, carData.steering.val + carData.UpgradeMod * maxUpgradeLevel);
        steeringBar.Price = carData.steering.upgradePrice;
        steeringBar.Value = carData.Steering;

        prestigeBar.ShowBuyButton(ownedTaxi && carData.prestige.level < maxUpgradeLevel);
        prestigeBar.SetBarRange(0, maxPrameterValue, carData.prestige.val + carData.UpgradeMod * maxUpgradeLevel);
        prestigeBar.Price = carData.prestige.upgradePrice;
        prestigeBar.Value = carData.Prestige;

        // Play and Buy are mutually exclusive, switched on ownership.
        playButton.SetActive(ownedTaxi);
        buyButton.SetActive(!ownedTaxi);

        taxiName.text = carData.nameInShop;

        ScoreText.text = GameManager.Instance.Scores.ToString();

        if (!ownedTaxi)
        {
            // Needs a child named "Text" with a Text component under carPrice.
            carPrice.transform.Find("Text").GetComponent<Text>().text = carData.price.ToString();
        }
        
        carPrice.SetActive(!ownedTaxi);
    }

    /// <summary>
    /// Also hides the in-game taxi model while the preview camera is active.
    /// </summary>
    public void ShowPreview() {
        ShowPreviewbyIndex(currentIndex);
        GameController.Instance.EnableTaxiModel(false);
    }

    public void ShowNext() {
        currentIndex++;

        // Wraps from the last taxi to the first; ShowPrevious wraps the other way.
        if (currentIndex > taxis.Length - 1)
        {
            currentIndex = 0;
        }
        ShowPreviewbyIndex(currentIndex);
    }

    public void ShowPrevious() {
        currentIndex--;

        if (currentIndex < 0)
        {
            currentIndex = taxis.Length - 1;

        }
        ShowPreviewbyIndex(currentIndex);
    }

    /// <summary>
    /// Reverses ShowPreview: restores the main camera, hides the current instance and shows the
    /// game model again.
    /// </summary>
    public void HidePreview()
    {
        mainCamera.SetActive(true);
        previewCamera.SetActive(false);
        taxis[currentIndex].SetActive(false);
        GameController.Instance.EnableTaxiModel(true);
    }

    /// <summary>
    /// The price may equal the balance: with price 500 and 500 scores, the purchase goes through
    /// and leaves 0.
    /// </summary>
    public void BuyTaxi() {
        if (taxis[currentIndex].GetComponent<Car>().price <= GameManager.Instance.Scores)
        {
            GameManager.Instance.Scores -= taxis[currentIndex].GetComponent<Car>().price;

            owned[currentIndex] = true;
            PlayerPrefs.SetInt("Taxi_" + currentIndex + "_owned", 1);

            // Redraws with owned now true, so Play and the upgrade buttons replace Buy and the
            // price.
            ShowPreview();

            GameController.Instance.ChangeTaxi(currentIndex, false);
            // Called after ChangeTaxi to keep the game model hidden while the preview stays open.
            GameController.Instance.EnableTaxiModel(false);

            AudioController.Instance.PlayBuyCar();

            GBNHZshow.Instance.Show();
        }
        else {
            AudioController.Instance.PlayNotEnougthMoney();
        }
    }

    /// <summary>
    /// Does the same as UseCurrentTaxi.
    /// </summary>
    public void PlayButton() {
        GameController.Instance.ChangeTaxi(currentIndex, false);
        GameController.Instance.EnableTaxiModel(true);
    }

    /// <summary>
    /// param must be "speed", "brake", "steering" or "prestige", since it also forms the
    /// PlayerPrefs key suffix; any other string changes nothing.
    /// </summary>
    public void Upgrade(string param) {
        bool releaseUpgrade = true;
        int upgradePrice = 0;

        Car carData = taxis[currentIndex].GetComponent<Car>();

        switch (param) {
            case "speed":
                upgradePrice = carData.speed.upgradePrice;

                if (carData.speed.upgradePrice > GameManager.Instance.Scores)
                {
                    releaseUpgrade = false;
                }
                else {
                    // The level is raised before the limit test. At level 7 with max 7 it becomes
                    // 8, is clamped back to 7 and the upgrade is refused, with no charge.
                    if (++carData.speed.level > maxUpgradeLevel) {
                        carData.speed.level = maxUpgradeLevel;
                        releaseUpgrade = false;
                    }
                }

                break;

            case "brake":
                upgradePrice = carData.brake.upgradePrice;

                if (carData.brake.upgradePrice > GameManager.Instance.Scores)
                {
                    releaseUpgrade = false;
                }
                else {
                    if (++carData.brake.level > maxUpgradeLevel)
                    {
                        carData.brake.level = maxUpgradeLevel; ;
                        releaseUpgrade = false;
                    }
                }
                break;

            case "steering":
                upgradePrice = carData.steering.upgradePrice;

                if (carData.steering.upgradePrice > GameManager.Instance.Scores)
                {
                    releaseUpgrade = false;
                }
                else {
                    if (++carData.steering.level > maxUpgradeLevel)
                    {
                        carData.steering.level = maxUpgradeLevel; ;
                        releaseUpgrade = false;
                    }
                }
                break;

            case "prestige":
                upgradePrice = carData.prestige.upgradePrice;

                if (carData.prestige.upgradePrice > GameManager.Instance.Scores)
                {
                    releaseUpgrade = false;
                }
                else {
                    if (++carData.prestige.level > maxUpgradeLevel)
                    {
                        carData.prestige.level = maxUpgradeLevel; ;
                        releaseUpgrade = false;
                    }
                }
                break;

            default:
                releaseUpgrade = false;
                break;
        }

        if (releaseUpgrade)
        {
            // Saves the stored count plus one rather than carData's level; the two match because
            // Start loaded the level from this same key.
            PlayerPrefs.SetInt("Taxi_" + currentIndex + "_" + param, PlayerPrefs.GetInt("Taxi_" + currentIndex + "_" + param, 0) + 1);
            GameManager.Instance.Scores -= upgradePrice;
            // UpdateRCC applies the new levels to the car, then ShowPreview redraws the bars and
            // the balance.
            carData.UpdateRCC();
            ShowPreview();

            LANRIDORFlurry.Instance.pSetEventKeyVal("Buy Item", "Upgrade " + param);

            // Fires on every third successful upgrade: the counter goes 1, 2, 3, and at 3 it
            // resets to 0 and calls Show.
            if (++upgradeAds > 2)
            {
                upgradeAds = 0;
                GBNHZshow.Instance.Show();
            }
        }
    }

    /// <summary>
    /// Identical to PlayButton: selects the current taxi and shows its game model.
    /// </summary>
    public void UseCurrentTaxi() {
        GameController.Instance.ChangeTaxi(currentIndex, false);
        GameController.Instance.EnableTaxiModel(true);
    }
}

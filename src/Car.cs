/*
 * Holds a player car's shop name, price and four upgradable features, and pushes the values into
 * the required RCCCarControllerV2. Each effective stat is the base value plus 0.2 per upgrade
 * level. UpdateRCC multiplies those stats by fixed step constants to get the controller settings.
 * It runs once in Start, so after a level changes the caller must call it again for the controller
 * to see the change.
 */
using UnityEngine;

[System.Serializable]
[RequireComponent(typeof(RCCCarControllerV2))]
public class Car: MonoBehaviour
{
    private const float UPGRADE_MOD = 0.2f;

    private const float SPEED_STEP = 40f;
    private const float TORQUE_STEP = 500f;
    private const float BRAKE_STEP = 400f;
    private const float STEER_STEP = 15;

    public string nameInShop = "Unnamed";

    public Feature speed;
    public Feature steering;
    public Feature brake;
    public Feature prestige;

    public int price;

    private RCCCarControllerV2 rcc;

    #region Properties
    /// <summary>
    /// For example, speed.val 3 and speed.level 2 give 3 + 2 × 0.2 = 3.4.
    /// </summary>
    public float Speed
    {
        get
        {
            return speed.val + speed.level * UPGRADE_MOD;
        }
    }
    public float Brake
    {
        get
        {
            return brake.val + brake.level * UPGRADE_MOD;
        }
    }
    public float Steering
    {
        get
        {
            return steering.val + steering.level * UPGRADE_MOD;
        }
    }
    public float Prestige
    {
        get
        {
            return prestige.val + prestige.level * UPGRADE_MOD;
        }
    }
    public float UpgradeMod
    {
        get
        {
            return UPGRADE_MOD;
        }
    }
    #endregion

    private void Start()
    {
        rcc = GetComponent<RCCCarControllerV2>();
        UpdateRCC();
    }

    public void UpdateRCC()
    {
        // Speed drives both top speed and torque. With Speed 3.4 this sets maxspeed 136 and
        // engineTorque 1700.
        rcc.maxspeed = SPEED_STEP * Speed;
        rcc.engineTorque = TORQUE_STEP * Speed;
        rcc.brake = BRAKE_STEP * Brake;
        rcc.highspeedsteerAngleAtspeed = STEER_STEP * Steering;
    }

    /// <summary>
    /// This is a value type, so changing a copy leaves the car unchanged. Assign the modified copy
    /// back to the field.
    /// </summary>
    [System.Serializable]
    public struct Feature
    {
        public int val;
        public int level;

        /// <summary>
        /// This is the price of the next upgrade from the current level. It rises from 85 at level
        /// 0 to 170 at level 6, then stays at 200 for level 7 and above, and also for negative
        /// levels.
        /// </summary>
        public int upgradePrice
        {
            get
            {
                switch (level)
                {
                    case 0: return 85;
                    case 1: return 95;
                    case 2: return 100;
                    case 3: return 120;
                    case 4: return 130;
                    case 5: return 150;
                    case 6: return 170;
                    default: return 200;
                }
            }
        }
    }
}

/*
 * Places minimap icons for the player, the pickup point and the drop point by scaling world X and
 * Z into this RectTransform's size. Start derives the scale from the rect and the configured world
 * size. Every frame, Update places the player icon and asks GameController for the current points.
 * An icon is hidden when its point does not exist.
 */
using UnityEngine;
using UnityEngine.UI;

public class Map : MonoBehaviour
{
    [Header("Icons")]
    public Transform playerIcon;
    public Transform pickIcon;
    public Transform dropIcon;

    [Header("World size")]
    public float worldSizeX;
    public float worldSizeZ;

    private Transform player;

    public float modX, 
                 modY;
    public Vector3 offset;

    float mapSzX, mapSzY;

    void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player").transform;
        mapSzX = GetComponent<RectTransform>().rect.width;
        mapSzY = GetComponent<RectTransform>().rect.height;
        // For example, a 200-unit-wide rect for a 1000-unit world gives modX 0.2, so world x 500
        // maps to 500 × 0.2 - 100 = 0.
        modX = mapSzX / worldSizeX;
        modY = mapSzY / worldSizeZ;
    }

    // Update is called once per frame
    void Update()
    {
        if (player == null)
        {
            // The player is looked up again if the earlier player object was destroyed.
            player = GameObject.FindGameObjectWithTag("Player").transform;
        }

        Vector3 p = player.position + offset;
        playerIcon.localPosition = new Vector3(p.x * modX - mapSzX / 2, p.z * modY - mapSzY / 2, 0);
        // World yaw becomes a rotation about the UI Z axis, with the sign flipped and a 90-degree
        // offset added. For example, yaw 0 gives 90 and yaw 90 gives 0.
        playerIcon.localRotation = Quaternion.AngleAxis(-player.rotation.eulerAngles.y + 90, Vector3.forward);

        Vector3 pickPos;
        // The return value tells whether a pickup point exists right now, and the out value gives
        // its position.
        if (GameController.Instance.GetPickPoint(out pickPos))
        {
            p = pickPos + offset;
            pickIcon.localPosition = new Vector3(p.x * modX - mapSzX / 2, p.z * modY - mapSzY / 2, 0);
            pickIcon.gameObject.SetActive(true);
        }
        else
        {
            pickIcon.gameObject.SetActive(false);
        }

        Vector3 dropPos;
        if (GameController.Instance.GetDropPoint(out dropPos))
        {
            p = dropPos + offset;
            dropIcon.localPosition = new Vector3(p.x * modX - mapSzX / 2, p.z * modY - mapSzY / 2, 0);
            dropIcon.gameObject.SetActive(true);
        }
        else
        {
            dropIcon.gameObject.SetActive(false);
        }
    }
}

/*
 * Drops pickups based on the kill count: item 0 at two kills and item 1 at four kills. Each drop
 * appears at a randomly chosen drop point under the ItemManager object, and the latest drop is
 * pushed downward every frame.
 */
using UnityEngine;

public class Item : MonoBehaviour
{
    [SerializeField]
    private float itemDropSpeed = 8f;
    [SerializeField]
    private Transform[] itemDropPosition;
    [SerializeField]
    private GameObject[] item;
    [SerializeField]
    private int itemIndex;

    private GameObject instance;
    private GameObject itemManager;
    private GameManager gameManager;

    private void Awake()
    {
        itemManager = GameObject.Find("ItemManager");
        gameManager = FindObjectOfType<GameManager>();
    }

    private void Update()
    {
        // itemIndex records the last drop, so each drop fires once per visit to its count. After
        // the count resets, reaching two kills drops item 0 again.
        if (gameManager.GetKillCount() == 2 && itemIndex != 0)
        {
            itemIndex = 0;
            instance = Instantiate(item[itemIndex], itemDropPosition[Random.Range(0,11)].position, Quaternion.identity, itemManager.transform);
        }
        
        else if(gameManager.GetKillCount() == 4 && itemIndex != 1)
        {
            itemIndex = 1;
            instance = Instantiate(item[itemIndex], itemDropPosition[Random.Range(0,11)].position, Quaternion.identity, itemManager.transform);
        }

        if (instance != null)
        {
            Rigidbody2D rb = instance.GetComponent<Rigidbody2D>();
            if (rb != null)
            {
                rb.velocity = -(transform.up * itemDropSpeed);
            }
        }
    }
}

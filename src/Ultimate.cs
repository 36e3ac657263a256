/*
 * Turns the kills counted by GameManager into ultimate stacks and runs the ultimate. Update first
 * handles the R key and the active timer, then reads the kill count and clamps it, and every five
 * kills it resets the count and adds a stack. At three stacks, R spawns or reactivates the
 * ultimate object above the player for about four seconds, after which the stacks go back to zero.
 */
using UnityEngine;

public class Ultimate : MonoBehaviour
{
    GameManager gameManager;

    float timer;
    [SerializeField] int UltimateDamage=100;
    [SerializeField] GameObject ultimatePrefab;
    GameObject player;
    GameObject ultimateObj;

    public int ultiStack;
    int killCount;
    private void Awake()
    {
        player = GameObject.Find("Player");
        gameManager = FindObjectOfType<GameManager>();
    }
    void Start()
    {
        timer = 0f;
    }

    void Update()
    {
        UltimateOn();

        UltimateTime();

        // If the manager's count fell below the value kept from the last frame, the kept value is
        // written back.
        if (killCount > gameManager.GetKillCount())
        {
            gameManager.SetKillCount(killCount);

        }
        killCount = gameManager.GetKillCount();

        // Counts above 5 are cut down to 5, so a burst of kills grants one stack.
        if(gameManager.GetKillCount() > 5)
        {
            killCount = 5;
        }

        // Both counts are reset, so each stack needs five fresh kills.
        if (killCount>=5 && killCount!=0)
        {
            Debug.Log("초기화 전 : " + killCount.ToString());
            killCount = 0;
            gameManager.SetKillCount(0);
            Debug.Log("초기화 후 : " + killCount.ToString());
            ultiStack++;
            Debug.Log(ultiStack);
            Debug.Log("KillCount" + gameManager.GetKillCount());
        }

    }

    bool ultimateOn = false;
    void UltimateOn()
    {
        // Stacks are held at 3 and stay there while the ultimate runs.
        if (ultiStack >= 3)
        {
            ultiStack = 3;
            if (Input.GetKeyDown(KeyCode.R) && !ultimateOn)
            {
                Debug.Log(timer);
                Vector3 ultimatePos = player.transform.position + new Vector3(0, 8f, 0);
                if (ultimateObj == null)
                {
                    ultimateObj = Instantiate(ultimatePrefab, ultimatePos, Quaternion.identity,player.transform);
                }
                else
                {
                    ultimateObj.SetActive(true);
                }
                ultimateOn = true;
            }
        }
    }

    void UltimateTime()
    {
        if (ultimateOn)
        {
            timer += Time.deltaTime;
            // FloorToInt(timer) > 3 first holds when the timer reaches 4 s.
            if (Mathf.FloorToInt(timer) > 3)
            {
                Debug.Log("Timer 끝");
                timer = 0f;
                ultimateObj.SetActive(false);
                ultimateOn = false;
                ultiStack = 0;
            }

        }
    }
     public int GetUltimateDamage()
    {
        return UltimateDamage;
    }

    public int GetUltimateStack()
    {
        return ultiStack;
    }
}

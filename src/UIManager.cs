/*
 * Holds the running score in a single object that survives scene loads; later copies disable and
 * destroy themselves.
 */
using TMPro;
using UnityEngine;

public class UIManager : MonoBehaviour
{
    [Header("UI for Score")]
    private int score;
    private static UIManager instance;

    private void Awake()
    {
        ManageSingleton();
    }

    public void ManageSingleton()
    {
        if (instance != null)
        {
            gameObject.SetActive(false);
            Destroy(gameObject);
        }
        else
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
    }

    public int GetScore()
    {
        return score;
    }

    public void ModifyScore(int value)
    {
        score += value;
        // The clamp keeps the score from dropping below zero when a negative value is added.
        score = Mathf.Clamp(score, 0, int.MaxValue);
        Debug.Log(score);
    }

    public void ResetScore()
    {
        score = 0;
    }
}

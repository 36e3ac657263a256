using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIGameOver : MonoBehaviour
{
    [SerializeField] TextMeshProUGUI scoreText;

    UIManager uiManager;

    private void Awake()
    {
        uiManager = FindObjectOfType<UIManager>();
    }
    // Start is called before the first frame update
    void Start()
    {
        // The score is read once at Start, so UIManager must be present with the final score
        // before this screen loads.
        scoreText.text = "Scored :\n" + uiManager.GetScore().ToString();
    }

}

/*
 * Each frame copies the ultimate stack, the current health and the score into two sliders and a
 * text field, using the UIManager and Ultimate found in Awake.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UIDisplay : MonoBehaviour
{
    [Header("HP")]
    [SerializeField] Slider healthSlider;
    [SerializeField] Health health;

    [Header("Score")]
    UIManager uiManager;
    [SerializeField] TextMeshProUGUI scoreText;

    [Header("Ultimate")]
    [SerializeField] Slider ultimateSlider;
    [SerializeField] Ultimate ultimate;

    private void Awake()
    {
        uiManager = FindObjectOfType<UIManager>();
        ultimate = FindObjectOfType<Ultimate>();
    }

    private void Start()
    {
        // The health slider's maximum is whatever the health is at Start.
        healthSlider.maxValue = health.GetHealth();
    }
    void Update()
    {

        UIUpdate();
    }

    void UIUpdate()
    {
        ultimateSlider.value = ultimate.GetUltimateStack();
        healthSlider.value = health.GetHealth();

        // The score is padded to nine digits, so 1234 shows as 000001234.
        scoreText.text = uiManager.GetScore().ToString("000000000");
        Debug.Log(health.GetHealth());
    }
}

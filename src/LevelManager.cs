/*
 * Switches scenes and their matching music, and handles ship selection in the main menu. In that
 * scene, the A and D keys step GameManager's selection index left and right, wrapping at both
 * ends. Loading the game resolves the random choice, starts the game music and resets the score.
 * Loading game over switches to the game over music.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelManager : MonoBehaviour
{
    [SerializeField]
    private AudioSource audioSource;
    private GameManager gameManager;
    private UIManager uiManager;
    private Player player;

    private void Awake()
    {
        player = FindObjectOfType<Player>();
        gameManager = FindObjectOfType<GameManager>();
        // This replaces the serialized reference with the first AudioSource found in the scene.
        audioSource = FindObjectOfType<AudioSource>();
        uiManager=FindObjectOfType<UIManager>();
    }

    private void Update()
    {
        if(SceneManager.GetActiveScene().name == "Main Menu")
        {
            if(Input.GetKeyDown(KeyCode.A))
            {
                LeftSelecteButton();
            }
            else if(Input.GetKeyDown(KeyCode.D))
            {
                RightSelecteButton();
            }
        }
    }
    public void LoadMainMenu()
    {
        SceneManager.LoadScene("Main Menu");
        // Main menu music restarts only when a different clip is loaded, so it keeps playing
        // uninterrupted when returning from the manual.
        if(audioSource.clip != gameManager.GetMainMenuClip())
        {
            gameManager.PlayMainMenuClip();
        }
    }

    public void LoadManul()
    {
        SceneManager.LoadScene("Manual Scene");
    }

    public void LoadGame()
    {
        // The random choice resolves to one of the six ships before the game scene loads.
        if(GameManager.instance.selecteIndex == 6)
        {
            GameManager.instance.selecteIndex = Random.Range(0, 6);
        }

        SceneManager.LoadScene("Main Game Scene");
        gameManager.PlayGameClip();
        uiManager.ResetScore();
    }

    public void LoadGameOver()
    {
        SceneManager.LoadScene("Game Over");
        gameManager.PlayGameOverClip();
    }

    public void RightSelecteButton()
    {
        // With seven images, index 6 wraps to 0, and in LeftSelecteButton index 0 wraps to 6.
        if(GameManager.instance.selecteIndex == GameManager.instance.images.Length - 1)
        {
            GameManager.instance.selecteIndex = 0;
        }
        else
        {
            GameManager.instance.selecteIndex += 1;
        }
    }

    public void LeftSelecteButton()
    {
        if (GameManager.instance.selecteIndex == 0)
        {
            GameManager.instance.selecteIndex = GameManager.instance.images.Length - 1;
        }
        else
        {
            GameManager.instance.selecteIndex -= 1;
        }
    }
    public void QuitGame()
    {
        Debug.Log("Quit");
        Application.Quit();
    }
}

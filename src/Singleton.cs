/*
 * Keeps the first instance alive across scene loads, and any later copy is disabled at once and
 * destroyed, since Destroy only takes effect at the end of the frame.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Singleton : MonoBehaviour
{
    public static Singleton instance;

    private void Awake()
    {
        ManageSingleton();
    }

    private void ManageSingleton()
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
}

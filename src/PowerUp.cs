/*
 * Adds no behaviour to its object; both Unity callbacks are empty.
 */
using UnityEngine;

public class PowerUp : MonoBehaviour
{
    void Start()
    {
    }

    void Update()
    {
        
    }
}

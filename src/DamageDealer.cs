/*
 * Holds a damage amount for whatever it strikes to read; Hit then deactivates its object.
 */
using UnityEngine;

public class DamageDealer : MonoBehaviour
{
    [SerializeField]
    private int damage = 10;

    public int GetDamage()
    {
        return damage;
    }

    public void Hit()
    {
        gameObject.SetActive(false);
    }
}

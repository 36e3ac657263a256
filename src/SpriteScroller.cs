/*
 * Scrolls this sprite's material texture offset every frame by moveSpeed per second, so the
 * texture slides continuously.
 */
using UnityEngine;

public class SpriteScroller : MonoBehaviour
{
    [SerializeField]
    private Vector2 moveSpeed;

    private Vector2 offset;
    private Material material;

    private void Awake()
    {
        material=GetComponent<SpriteRenderer>().material;
    }

    private void Update()
    {
        offset = moveSpeed * Time.deltaTime;
        material.mainTextureOffset += offset;
    }
}

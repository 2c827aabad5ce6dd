/*
 * Scrolls the main texture vertically while the parent's Animator has ArrowGo set, moving the
 * offset by ArrowSpeed units per second. The parent must have an Animator.
 */
using UnityEngine;

public class UVScroller : MonoBehaviour
{
    public bool isEnabled = false;
    public Renderer rend;
    private Animator animator;
    private float scrollSpeed = 0f;
    private float offset = 0f;

    void Start()
    {
        rend = GetComponent<Renderer>();
        animator = transform.parent.gameObject.GetComponent<Animator>();
    }

    void Update()
    {
        isEnabled = animator.GetBool("ArrowGo");
        if (isEnabled)
        {
            
           scrollSpeed = animator.GetFloat("ArrowSpeed");
           offset += Time.deltaTime * scrollSpeed;
           // Renderer.material gives this renderer its own material instance, so other objects
           // sharing the material do not scroll. The offset keeps growing and never wraps.
           rend.material.SetTextureOffset("_MainTex", new Vector2(0, offset));
        }
    }
}

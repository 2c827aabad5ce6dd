using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ChooseRandomSprite : MonoBehaviour
{
    public List<Sprite> sprites;

    // Use this for initialization
    void Start()
    {
        // The int Random.Range excludes its upper bound, so every index is valid; an empty list
        // throws.
        int index = Random.Range(0, sprites.Count);
        GetComponent<Image>().sprite = sprites[index];        
    }
}

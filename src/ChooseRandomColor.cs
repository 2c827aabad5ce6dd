using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ChooseRandomColor : MonoBehaviour
{
    public List<Color> colors;

    // Use this for initialization
    void Start()
    {
        // The int Random.Range excludes its upper bound, so every index is valid; an empty list
        // throws.
        int index = Random.Range(0, colors.Count);
        GetComponent<Image>().color = colors[index];        
    }
}

using UnityEngine;

public class SelectRandomImage : MonoBehaviour
{
    public Sprite[] images;

	void OnEnable()
    {
        // The int overload of Random.Range excludes its maximum, so every index is valid; an empty
        // array throws.
        int randomIndex = Random.Range(0, images.Length);

        GetComponent<UnityEngine.UI.Image>().sprite = images[randomIndex];
    }
}

using UnityEngine;

public class ChangeAvatarTrim : MonoBehaviour
{
    public Texture[] texture;
    public Texture[] exerciseTopCollection;
    private int currentBuildIndex = SolriVioUtility.GetBuildIndex();

    private void Start()
    {
        Reset();
    }

    public void Reset()
    {
        currentBuildIndex = SolriVioUtility.GetBuildIndex();

        Material mat = gameObject.GetComponent<SkinnedMeshRenderer>().material;
        if (mat != null)
        {
            // texture needs an entry for every build index that GetBuildIndex can return.
            mat.mainTexture = texture[currentBuildIndex];
        }
    }

    /// <summary>
    /// exerciseTopCollection holds three textures per build: index 0 for any other code, 1 for 'F'
    /// and 2 for 'S'.
    /// </summary>
    public void ChangeTopForExercise(char code)
    {
        Material mat = gameObject.GetComponent<SkinnedMeshRenderer>().material;
        int index = 0;
        switch (code)
        {
            case 'F':
                index = 1;
                break;
            case 'S':
                index = 2;
                break;
        }

        // Comparing first avoids setting a texture that is already in place.
        if (mat != null && mat.mainTexture != exerciseTopCollection[currentBuildIndex * 3 + index])
        {
            mat.mainTexture = exerciseTopCollection[currentBuildIndex * 3 + index];
        }
    }
}

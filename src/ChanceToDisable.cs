using UnityEngine;

public class ChanceToDisable : MonoBehaviour
{
    public int seedMultiplier = 1;
    public bool useStaticVal;
    public static float staticPercentToEnable = 20f;

    [Range(0f, 100f)]
    public float percentToEnable;

    // Use this for initialization
    void Start()
    {
		// A per-instance generator leaves Random untouched for every other script; the instance id
		// keeps objects started in the same millisecond apart.
		System.Random rng = new System.Random(unchecked(System.DateTime.Now.Millisecond * seedMultiplier ^ GetInstanceID()));
        double randomValue = rng.NextDouble() * 100.0;
        
        // The shared static chance, 20 by default, lets one setting drive every instance that opts
        // in.
        if(useStaticVal)
        {
            if(randomValue < ChanceToDisable.staticPercentToEnable)
            {
                //Leave the game object alone
                gameObject.SetActive(true);
            }
            else
            {
                //Disable the object if we have no chance of survival!
                gameObject.SetActive(false);
            }
        }
        else
        {
            // A percentToEnable of 0 always disables and 100 always keeps the object enabled.
            if (randomValue < percentToEnable)
            {
                //Leave the game object alone
                gameObject.SetActive(true);
            }
            else
            {
                //Disable the object if we have no chance of survival!
                gameObject.SetActive(false);
            }
        }

    }
}

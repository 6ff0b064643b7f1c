/*
 * Calls DisableOnLevelStartAwake on every AwokenByDisableOnLevelStart below it, inactive ones
 * included, then deactivates its own object.
 */
using UnityEngine;

public class DisableOnLevelStart : MonoBehaviour {

	void Awake ()
    {
        AwokenByDisableOnLevelStart[] awakers = GetComponentsInChildren<AwokenByDisableOnLevelStart>(true);
        for(int i = 0; i < awakers.Length; ++i)
        {
            awakers[i].DisableOnLevelStartAwake();
        }
        
        gameObject.SetActive(false);
	}
}

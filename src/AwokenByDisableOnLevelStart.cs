/*
 * Base component with a single virtual hook that does nothing unless a subclass overrides it.
 */
using UnityEngine;

public class AwokenByDisableOnLevelStart : MonoBehaviour 
{
	public virtual void DisableOnLevelStartAwake() {}
}

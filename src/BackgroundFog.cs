/*
 * Caches the transforms under the drop-places parent once at start, leaving out the parent itself.
 */
using UnityEngine;

public class BackgroundFog : MonoBehaviour
{
    public Transform m_PossibleDropPlacesParent;
    private Transform[] m_PossibleDropPlaces;

    void Start()
    {
        //cacheing possible places
        Component[] ComponentDrop = m_PossibleDropPlacesParent.GetComponentsInChildren(typeof(Transform));
        // GetComponentsInChildren also returns the parent's own transform, so the array is one
        // shorter, and the check below skips that entry.
        m_PossibleDropPlaces = new Transform[ComponentDrop.Length-1];
        int i = 0;
        for ( int j = 0; j < ComponentDrop.Length; ++j )
        {
            Transform Place = (Transform)ComponentDrop[j];
            if ( Place != m_PossibleDropPlacesParent)
            {
                m_PossibleDropPlaces[i] = Place;
                ++i;
            }
        }
    }

	void Update()
	{
	}
}

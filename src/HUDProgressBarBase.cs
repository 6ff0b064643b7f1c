/*
 * Both methods are empty placeholders.
 */
using UnityEngine;

public class HUDProgressBarBase : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {

    }
}

/*
 * Has empty Start and Update methods, so it changes nothing at runtime.
 */
using UnityEngine;

public class Complet : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}

/*
 * Sets its own GameObject active when the component starts.
 */
using UnityEngine;
using UnityEngine.UI;

public class Android_UI : MonoBehaviour
{
    void Start()
    {
        gameObject.SetActive(true);
    }

}

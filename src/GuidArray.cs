using UnityEngine;

/// <summary>
/// This component does nothing in either of its callbacks.
/// </summary>
public class GuidArray : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}

using UnityEngine;
namespace Legacy
{
    /// <summary>
    /// Empty base component for room behaviour.
    /// </summary>
    public class BaseRoom : MonoBehaviour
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
}

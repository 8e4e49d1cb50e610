/*
 * A component whose Start and Update are empty, so adding it changes nothing at runtime.
 */
using UnityEngine;
namespace TALNETRO
{
    public class UpdateInfoImage : MonoBehaviour
    {

        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }
    }
}

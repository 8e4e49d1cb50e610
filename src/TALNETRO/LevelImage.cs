/*
 * On Awake, shrinks the object to 0.8 scale when ResolutionManager reports a screen longer than
 * the reference.
 */
using UnityEngine;

namespace TALNETRO
{
    public class LevelImage : MonoBehaviour {

        private void Awake()
        {
            if(ResolutionManager.Instance.LongerThanReference()){
                transform.localScale = new Vector3(0.8f,0.8f,0.8f);
            }
        }
    }
}

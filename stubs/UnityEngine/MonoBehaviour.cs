// Stand-in for the Unity engine: MonoBehaviour (lifecycle state, coroutines, InvokeRepeating). Renders nothing.
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool _awoken, _live, _started, _pending;

        public Coroutine StartCoroutine(IEnumerator routine) => EngineLoop.StartRoutine(this, routine, null, false);

        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            MethodInfo m = EngineLoop.FindMethod(GetType(), methodName);
            object[] args = m.GetParameters().Length == 0 ? null : new[] { value };
            return EngineLoop.StartRoutine(this, (IEnumerator)m.Invoke(this, args), methodName, false);
        }

        public void StopCoroutine(IEnumerator routine) => EngineLoop.StopRoutines(this, c => c.Root == routine);
        public void StopCoroutine(Coroutine routine) => EngineLoop.StopRoutines(this, c => c == routine);
        public void StopCoroutine(string methodName) => EngineLoop.StopRoutines(this, c => c.MethodName == methodName && !c.IsInvoke);
        public void StopAllCoroutines() => EngineLoop.StopRoutines(this, c => !c.IsInvoke);

        /// <summary>
        /// This stub does not check repeatRate, unlike Unity, which throws a UnityException when
        /// repeatRate is negative or between zero and 0.00001.
        /// </summary>
        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            EngineLoop.StartRoutine(this, Repeat(methodName, time, repeatRate), methodName, true);

        private IEnumerator Repeat(string methodName, float time, float repeatRate)
        {
            yield return new WaitForSeconds(time);
            while (true)
            {
                EngineLoop.Call(this, methodName, null);
                yield return new WaitForSeconds(repeatRate);
            }
        }
    }
}

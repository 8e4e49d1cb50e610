/*
 * Keeps one scene-surviving component that runs delayed callbacks, internet ping checks and waits
 * on Animator states as coroutines. Instance finds an existing component or creates one, and Awake
 * keeps its GameObject across scene loads. Delayed callbacks go through Schedule, which records
 * _scheduleVersion when it starts, so that StopTimer() can cancel every callback still pending.
 * Ping and animation results are delivered through callbacks rather than return values.
 */
using System;
using System.Collections;
using UnityEngine;

namespace TALNETRO
{
    public class TimeManager : MonoBehaviour
    {
        private static TimeManager _instance;
        /// <summary>
        /// Each Schedule coroutine copies this counter when it starts, and runs its callback only
        /// if the value is still the same when the wait ends.
        /// </summary>
        private int _scheduleVersion;
        /// <summary>
        /// Holds only the most recent ping coroutine, so StopPing stops that one while earlier
        /// pings keep running.
        /// </summary>
        private Coroutine _pingRoutine;
        public static TimeManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType(typeof(TimeManager)) as TimeManager;
                    if (_instance == null)
                    {
                        // AddComponent runs Awake at once, so a newly created instance also
                        // survives scene loads.
                        _instance = new GameObject("TimeManager").AddComponent<TimeManager>();
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// 최초 생성될 때 한번 실행 됨
        /// </summary>
        void Awake()
        {
            DontDestroyOnLoad(transform.gameObject);
        }

        /// <summary>
        /// 모든 코루틴을 멈춤
        /// </summary>
        public void StopAllTimer()
        {
            // Stops pending timers, pings and animation waits on this component without invoking
            // any of their callbacks.
            this.StopAllCoroutines();
        }

        public void StopTimer()
        {
            this.StopCoroutine("Schedule");
            // Bumping the version is what cancels timers: Schedule coroutines already waiting see
            // a changed value and drop their callbacks, while timers added afterwards run
            // normally.
            _scheduleVersion++;
        }

        public void AddTimer(IEnumerator routine)
        {
            this.StartCoroutine(routine);
        }

        public void StopTimer(IEnumerator routine)
        {
            // Needs the same IEnumerator object given to AddTimer; leaves _scheduleVersion
            // unchanged, so other timers are unaffected.
            this.StopCoroutine(routine);
        }

        /// <summary>
        /// Adds the timer.
        /// 타이머를 등록합니다
        /// </summary>
        /// <param name="time">Time.(sec)</param>
        /// <param name="callback">Callback.</param>
        public void AddTimer(float time, Action callback)
        {
            // WaitForSeconds counts scaled time, so a Time.timeScale of 0 holds the callback until
            // time moves again.
            this.StartCoroutine(Schedule(time, callback));
        }

        /// <summary>
        /// Adds the timer.
        /// </summary>
        /// <param name="time">Time.</param>
        /// <param name="callback">Callback.</param>
        public void AddTimer(DateTime time, Action callback)
        {
            // DateTime subtraction ignores Kind, so time must be UTC: a target 90 s after
            // DateTime.UtcNow waits 90f seconds. A past target gives a negative wait, and the
            // callback runs as soon as the coroutine resumes.
            this.StartCoroutine(Schedule((float)(time - DateTime.UtcNow).TotalSeconds, callback));
        }

        /// <summary>
        /// Adds the timer.
        /// </summary>
        /// <param name="time">Time.</param>
        /// <param name="callback">Callback.</param>
        /// <param name="param">Parameter.</param>
        /// <typeparam name="T">The 1st type parameter.</typeparam>
        public void AddTimer<T>(float time, Action<T> callback, T param)
        {
            this.StartCoroutine(Schedule(time, callback, param));
        }

        /// <summary>
        /// Adds the timer.
        /// </summary>
        /// <param name="time">Time.</param>
        /// <param name="callback">Callback.</param>
        /// <param name="param">Parameter.</param>
        /// <typeparam name="T">The 1st type parameter.</typeparam>
        public void AddTimer<T>(DateTime time, Action<T> callback, T param)
        {
            this.StartCoroutine(Schedule((float)(time - DateTime.UtcNow).TotalSeconds, callback, param));
        }

        /// <summary>
        /// 타이머를 실행합니다
        /// </summary>
        /// <returns>The run.</returns>
        /// <param name="waitTime">Wait time.(sec)</param>
        IEnumerator Schedule(float waitTime, Action callback)
        {
            // Taken before the wait, so the comparison after it catches a StopTimer() call made in
            // between.
            int version = _scheduleVersion;
            yield return new WaitForSeconds(waitTime);
            if (callback != null && version == _scheduleVersion)
            {
                callback();
            }
        }

        /// <summary>
        /// 타이머를 실행합니다.
        /// </summary>
        /// <returns>The schedule.</returns>
        /// <param name="waitTime">Wait time.</param>
        /// <param name="callback">Callback.</param>
        /// <param name="param">Parameter.</param>
        /// <typeparam name="T">The 1st type parameter.</typeparam>
        IEnumerator Schedule<T>(float waitTime, Action<T> callback, T param)
        {
            int version = _scheduleVersion;
            yield return new WaitForSeconds(waitTime);
            if (callback != null && version == _scheduleVersion)
            {
                callback(param);
            }
        }

        /// <summary>
        /// 외부 인터넷 ping 체크(기본 계산은 google dns(8.8.8.8))
        /// </summary>
        /// <param name="callback">Callback.</param>
        /// <param name="timeout">Timeout.</param>
        /// <param name="url">URL.</param>
        public void StartPing(Action<bool> callback = null, float timeout = 3f, string url = "8.8.8.8")
        {
            if (Application.systemLanguage == SystemLanguage.Chinese)
            {
                url = "www.google.com";
            }
            _pingRoutine = StartCoroutine(WaitForPing(callback, timeout, url));
        }

        public void StopPing()
        {
            if (_pingRoutine != null)
            {
                this.StopCoroutine(_pingRoutine);
                _pingRoutine = null;
            }
        }

        IEnumerator WaitForPing(Action<bool> callback = null, float timeout = 3f, string url = "8.8.8.8")
        {
            // For a Chinese system language the target is replaced here, whatever url the caller
            // passed.
            if (Application.systemLanguage == SystemLanguage.Chinese)
            {
                url = "https://rest.example/rest/user/echo";
            }
            // The deadline is UTC wall-clock time, so timeScale doesn't stretch it; a timeout of 0
            // or less skips the loop and reports failure.
            DateTime timeLimit = DateTime.UtcNow.AddSeconds(timeout);
            TimeSpan timeLeft = TimeSpan.FromSeconds(timeout);
            bool succeed = false;
            Ping ping = new Ping(url);
            // Polls once per frame, and timeLeft is refreshed before each yield, so the loop ends
            // on the first frame past the deadline.
            while (ping.isDone == false && timeLeft.TotalMilliseconds > 0)
            {
                timeLeft = timeLimit - DateTime.UtcNow;
                yield return new WaitForEndOfFrame();
            }

            if (timeLeft.TotalMilliseconds <= 0)
            {
                succeed = false;
            }
            else
            {
                // A non-positive ping time counts as failure; with timeout 3, a ping finished at
                // 1.2 s with time 40 succeeds, and one still running at 3 s fails.
                succeed = ping.time > 0 ? true : false;
            }
            yield return ping;
            ping.DestroyPing();

            if (callback != null)
            {
                // Even a successful ping reports false when Unity sees no network reachability.
                callback.Invoke(succeed && Application.internetReachability != NetworkReachability.NotReachable);
            }
        }

        public void AnimatorDelayed(Animator anim, string animationName, Action callback, bool waitForLastFrame = true)
        {
            this.StartCoroutine(WaitForAnimation(anim, animationName, callback, waitForLastFrame));
        }

        IEnumerator WaitForAnimation(Animator anim, string animationName, Action callback, bool waitForLastFrame = true)
        {
            var closedStateReached = false;
            bool isLastFrame = true;
            // With waitForLastFrame false the loop is skipped, and callback runs inside the
            // StartCoroutine call, before AnimatorDelayed returns.
            if (waitForLastFrame == true)
            {
                isLastFrame = false;
            }

            // Ends on the first frame the named layer-0 state is current outside a transition, or
            // once anim is destroyed, and callback runs in both cases; if the state never appears,
            // callback never runs.
            while (!closedStateReached && isLastFrame == false && anim != null)
            {
                if (anim != null)
                {
                    var anim_state = anim.GetCurrentAnimatorStateInfo(0);
                    if (!anim.IsInTransition(0))
                    {
                        closedStateReached = anim_state.IsName(animationName);
                    }
                    if (closedStateReached == true)
                    {
                        if (anim_state.normalizedTime >= 0.9f)
                        {
                            isLastFrame = true;
                        }
                    }
                }
                yield return new WaitForEndOfFrame();
            }

            if (callback != null)
            {
                callback();
            }
        }
    }
}

/*
 * Moves a ticket sprite from a start point to a target in local space, then grows and fades it and
 * calls back. Play sets up the run and FixedUpdate does the work in two phases: moving while
 * _isMoving is set, then fading while _isAlpha is set. In curve mode, GetCurveLine fills
 * _curvePoints with waypoints that FixedUpdate follows by _waypointIndex. _index is kept from the first
 * Play until the fade ends, and it picks both the curve's bend and the gizmo colour.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace TALNETRO
{
    [RequireComponent(typeof(SpriteRenderer))]
    public class FlyingTicket : MonoBehaviour
    {
        private const int MAX_SEGMENT = 30;
        private const int MIN_SEGMENT = 4;
        private const float SPEED = 7.0f;

        public Sprite blackTicket;
        public Sprite whiteTicket;

        [Range(MIN_SEGMENT, MAX_SEGMENT)]
        public int segment = 10;

        private SpriteRenderer _sprite;
        private ParticleSystem _particle;
        private bool _isMoving, _isAlpha, _useCurve, _played;
        private float _timeScale = 1.0f;

        private Action _callback;
        private Vector3 _toPosition;
        private Vector3 _maxScale, _startScale;

        private List<Vector3> _curvePoints;
        private int _waypointIndex = 1, _index = -1;


        private void Awake()
        {
            _sprite = GetComponent<SpriteRenderer>();
            _particle = GetComponentInChildren<ParticleSystem>();
            // Scale grows from 0.8 at launch to 1.1 during the fade.
            _maxScale = new Vector3(1.1f, 1.1f, 1.1f);
            _startScale = new Vector3(0.8f, 0.8f, 0.8f);
        }

        // Use this for initialization
        void Start()
        {
            if (_played)
                return;

            _isMoving = false;
            _isAlpha = false;
            _useCurve = false;

            _waypointIndex = 1;
            // -1 means no index is held, so the next Play may store its own.
            _index = -1;
            _timeScale = 1.0f;

            transform.localScale = _startScale;
            gameObject.SetActive(false);
        }

        private void FixedUpdate()
        {
            if (_isMoving)
            {
                if (_useCurve)    // From curve
                {
                    // Squared distance 0.01 means within 0.1 units; then it moves on to the next
                    // waypoint, clamped to the last one so the index never runs past the list.
                    float pointDistance = Vector3.SqrMagnitude(_curvePoints[_waypointIndex] - transform.localPosition);
                    if (pointDistance <= 0.01f)
                        _waypointIndex = Mathf.Min(_waypointIndex + 1, _curvePoints.Count - 1);

                    // Step length is fixedDeltaTime * segment * SPEED * _timeScale; with a
                    // step of 0.02, segment 10 and _timeScale 1 that is 1.4 units per step.
                    transform.localPosition = Vector3.MoveTowards(transform.localPosition, _curvePoints[_waypointIndex], Time.fixedDeltaTime * segment * SPEED * _timeScale);
                }
                else    // Straight line
                {
                    // Lerp closes a fixed share of the remaining gap each step (0.14 at a step of
                    // 0.02), so the ticket eases in rather than moving at a constant speed.
                    transform.localPosition = Vector3.Lerp(transform.localPosition, _toPosition, Time.fixedDeltaTime * SPEED * _timeScale);
                }

                float distance = Vector3.SqrMagnitude(_toPosition - transform.localPosition);
                // Squared distance 0.05 is about 0.22 units; the ticket then snaps to the target
                // and changes to the fade phase, so the lerp's slow tail never has to finish.
                if (distance <= 0.05f)
                {
                    if (_curvePoints != null)
                        _curvePoints.Clear();

                    transform.localPosition = _toPosition;
                    _isMoving = false;
                    _particle.Stop();
                    _isAlpha = true;
                }
            }
            else if (_isAlpha)
            {
                if (transform.localScale != _maxScale)
                    transform.localScale = Vector3.Lerp(transform.localScale, _maxScale, Time.fixedDeltaTime * SPEED * _timeScale);

                Color color = _sprite.color;
                if (color.a <= 0)
                {
                    transform.localScale = _maxScale;

                    color.a = 0;
                    _sprite.color = color;

                    _isAlpha = false;

                    // Clearing _index lets the next Play store a new index.
                    _index = -1;
                    gameObject.SetActive(false);

                    if (_callback != null)
                        _callback();
                }
                else
                {
                    // Alpha starts at 0.8 from Play, so at _timeScale 1 the fade takes eight steps
                    // before the callback runs.
                    color.a -= 0.1f * _timeScale;
                    _sprite.color = color;
                }
            }
        }

        public void Play(Vector3 fromPosition, Vector3 toPosition, int index, Action callback = null, bool useCurve = false, bool useBlackOutline = false, float delay = 0)
        {
            // A game speed of 2 gives _timeScale 0.5, which slows this ticket's own steps to
            // offset the faster clock; below 1 the previous value is kept.
            if (Time.timeScale > 1)
                _timeScale = 1.0f / Time.timeScale;
            else if (Time.timeScale == 1.0f)
                _timeScale = 1.0f;

            transform.localPosition = fromPosition;
            transform.localScale = _startScale;

            // An index passed while one is held is ignored until the current fade finishes.
            if (_index == -1)
                _index = index;

            _played = true;
            _useCurve = useCurve;
            if (_useCurve)
            {
                // The index is already set here, so GetCurveLine can use it to choose the bend.
                _waypointIndex = 1;
                GetCurveLine(fromPosition, toPosition);
            }

            _toPosition = toPosition;
            _callback = callback;

            if (useBlackOutline)
                _sprite.sprite = blackTicket;
            else
                _sprite.sprite = whiteTicket;

            // Activation comes before StartCoroutine below, because Unity cannot start a coroutine
            // on an inactive object.
            gameObject.SetActive(true);
            Color color = _sprite.color;
            color.a = 0.8f;
            _sprite.color = color;

            _isAlpha = false;
            if (delay > 0)
                StartCoroutine(WaitForDelay(delay));
            else
                _isMoving = true;
        }

        /// <summary>
        /// Holds the moving phase back by the given seconds of scaled game time.
        /// </summary>
        private IEnumerator WaitForDelay(float secs)
        {
            yield return new WaitForSeconds(secs);

            _isMoving = true;
        }

        private void OnDrawGizmos()
        {
            if (_curvePoints != null)
            {
                switch (_index)
                {
                    case 0: Gizmos.color = Color.white; break;
                    case 1: Gizmos.color = Color.blue; break;
                    case 2: Gizmos.color = Color.yellow; break;
                    case 3: Gizmos.color = Color.red; break;
                    case 4: Gizmos.color = Color.green; break;
                    case 5: Gizmos.color = Color.gray; break;
                    case 6: Gizmos.color = Color.cyan; break;
                    case 7: Gizmos.color = Color.magenta; break;
                    case 8: Gizmos.color = Color.black; break;
                    case 9: Gizmos.color = Color.grey; break;
                }

                if (_curvePoints.Count > 1)
                {
                    Vector3 oldPoint = _curvePoints[0];
                    for (int i = 1; i < _curvePoints.Count; i++)
                    {
                        // Points are stored in local space, so the parent's world position is
                        // added to draw them where the ticket actually flies.
                        Gizmos.DrawLine(oldPoint + transform.parent.position, _curvePoints[i] + transform.parent.position);
                        oldPoint = _curvePoints[i];
                    }
                }
            }
        }

        /// <summary>
        /// Builds the waypoint list from a control point placed near the middle of the line and
        /// bent by _index.
        /// </summary>
        private void GetCurveLine(Vector3 start, Vector3 end, bool force2D = true)
        {
            // Get Middle point
            Vector3 middlePosition = (start + end) * 0.5f;
            // Example: from (0,0) to (10,0), the distance 10 gives an offset unit of 3; index 2
            // moves the middle to (6.8, 1.2). Indices outside 0 to 9 leave the plain midpoint.
            float distancePoint = Vector3.Distance(start, end) * 0.3f;

            switch (_index)
            {
                case 0:
                    {
                        middlePosition.x += -0.6f * distancePoint;
                        middlePosition.y += -0.4f * distancePoint;
                    }
                    break;
                case 1:
                    {
                        middlePosition.x += 0.1f * distancePoint;
                        middlePosition.y += 0.1f * distancePoint;
                    }
                    break;
                case 2:
                    {
                        middlePosition.x += 0.6f * distancePoint;
                        middlePosition.y += 0.4f * distancePoint;
                    }
                    break;
                case 3:
                    {
                        middlePosition.x += -0.3f * distancePoint;
                        middlePosition.y += -0.4f * distancePoint;
                    }
                    break;
                case 4:
                    {
                        middlePosition.x += 0.3f * distancePoint;
                        middlePosition.y += 0.4f * distancePoint;
                    }
                    break;
                case 5:
                    {
                        middlePosition.x += -0.9f * distancePoint;
                        middlePosition.y += -0.4f * distancePoint;
                    }
                    break;
                case 6:
                    {
                        middlePosition.x += 0.9f * distancePoint;
                        middlePosition.y += 0.4f * distancePoint;
                    }
                    break;
                case 7:
                    {
                        middlePosition.x += -0.9f * distancePoint;
                        middlePosition.y += -0.6f * distancePoint;
                    }
                    break;
                case 8:
                    {
                        middlePosition.x += 0.9f * distancePoint;
                        middlePosition.y += 0.6f * distancePoint;
                    }
                    break;
                case 9:
                    {
                        middlePosition.x += -0.1f * distancePoint;
                        middlePosition.y += -0.1f * distancePoint;
                    }
                    break;
            }
            // The random depth offset only lasts when force2D is false, since otherwise z is reset
            // to start.z.
            middlePosition.z += UnityEngine.Random.Range(-0.5f, 0.5f) * distancePoint;

            if (force2D)
                middlePosition.z = start.z;

            Vector3 oldPoint = start;
            Vector3 newPoint = start;
            _curvePoints = new List<Vector3>();
            _curvePoints.Add(newPoint);
            // With segment 10, i runs from 4 to 10, giving alpha 0.4 to 1.0; adding the start
            // point gives eight waypoints in all.
            for (int i = MIN_SEGMENT; i <= segment; ++i)
            {
                float alpha = (float)i / segment;
                // Each sample passes the previous sample as the first control point, and the last
                // sample, at alpha 1, is what reaches end.
                newPoint = Utilities.CalculateBezierPoint(alpha, oldPoint, middlePosition, end);
                oldPoint = newPoint;
                _curvePoints.Add(newPoint);
            }
        }
    }
}

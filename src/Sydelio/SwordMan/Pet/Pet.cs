/*
 * Moves a Spine-animated pet toward a target in LateUpdate, either jumping straight to it or
 * smoothed per axis with SmoothDamp, and any axis can be locked to its current value. While the
 * pet is not close, it plays the move animation; once close, it returns to idle1.
 */
using UnityEngine;
using DG.Tweening;
using Spine;
using Spine.Unity;

namespace Sydelio.SwordMan.Pet 
{
    public class Pet : MonoBehaviour
    {
        public SkeletonAnimation _animation;
        // The target marker.
        public Transform target;
        public bool LockX, LockY, LockZ;
        [HeaderAttribute("Animations")]
        [SpineAnimation][SerializeField] private string _idle1;
        [SpineAnimation] [SerializeField] private string _idle2;
        [SpineAnimation] [SerializeField] private string _move;

        // Smoothing using Lerp
        [HeaderAttribute("Moving Settings")]
        public float SmoothTime = 0.7f;
        public bool useSmoothing;

        private Transform thisTransform;
        /// <summary>
        /// Per-axis SmoothDamp speed state that is carried between frames; Awake seeds it with 0.5
        /// on each axis.
        /// </summary>
        private Vector3 velocity;

        void Awake()
        {
            thisTransform = transform;
            velocity = new Vector3(0.5f,0.5f ,0.5f );
        }

        // Use this for initialization
        void Start() { }

        // Update is called once per frame
        void Update()
        {
            if (target == null) return;
        }

        void LateUpdate()
        {
            if (target == null) return;

            Vector3 v3 = Vector3.zero;

            if (useSmoothing) {
                v3.x = Mathf.SmoothDamp(thisTransform.position.x, target.position.x, ref velocity.x, SmoothTime);
                v3.y = Mathf.SmoothDamp(thisTransform.position.y, target.position.y, ref velocity.y, SmoothTime);
                v3.z = Mathf.SmoothDamp(thisTransform.position.z, target.position.z, ref velocity.z, SmoothTime);
            }
            else
            {
                v3.x = target.position.x; v3.y = target.position.y; v3.z = target.position.z;
            }

            // A locked axis copies the current coordinate, so that axis never moves.
            if (LockX) v3.x = thisTransform.position.x;
            if (LockY) v3.y = thisTransform.position.y;
            if (LockZ) v3.z = thisTransform.position.z;

            // Closeness is decided by Utilities.IsClosest between the current and desired
            // position.
            if (!Utilities.IsClosest(transform.position, v3))
            {
                SetAnimation(_move);
                transform.position = Vector3.Slerp(transform.position, v3 , Time.time);
            }
            else
            {
                // Once close, idle2 and the move animation are switched to idle1; any other
                // animation is left playing.
                if (_animation.AnimationName == _idle2 || _animation.AnimationName == _move)
                {
                    SetAnimation(_idle1);
                }
            }
        }

        void SetAnimation(string aniName, bool loop = true, float timeScale = 1)
        {
            // Returns early when the requested animation is already set, so calling this every
            // frame does not restart it; loop and time scale change only when the name changes.
            if (_animation.AnimationName == aniName) return;
            _animation.timeScale = timeScale;
            _animation.loop = loop;
            _animation.AnimationName = aniName;
        }
    }
}

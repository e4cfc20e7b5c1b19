using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Sydelio.Common
{
    /// <summary>
    /// Screen stack: shows frames over each other, and on Hide/Back hands control to the one below.
    /// </summary>
    public class HUD : MonoBehaviour
    {
        // Dim layer behind the frames; a tap on it hides the current frame if that frame allows it.
        [SerializeField]
        protected Button background;

        private readonly List<MonoFrame> frames = new List<MonoFrame>();

        public MonoFrame CurrentFrame
        {
            get { return frames.Count > 0 ? frames[frames.Count - 1] : null; }
        }

        // True in the frame in which this HUD handled the back key.
        public bool Updated { get; private set; }

        private void Awake()
        {
            if (background != null)
            {
                background.onClick.AddListener(OnBackgroundClicked);
            }
            OnAwake();
        }

        private void Update()
        {
            Updated = false;
            OnUpdate();
            if (Input.GetKeyUp(KeyCode.Escape) && CurrentFrame != null)
            {
                Updated = true;
                CurrentFrame.Back(true);
            }
        }

        protected virtual void OnAwake()
        {
        }

        protected virtual void OnUpdate()
        {
        }

        /// <summary>
        /// Puts the frame on top. The current frame stays on the stack below it: hidden when
        /// dismissCurrent is set, else left in view; a dismissed or paused frame gets Resume when
        /// the frame above it hides.
        /// </summary>
        public virtual void Show(MonoFrame frame, object data = null, bool animated = true, bool dismissCurrent = true, bool pauseCurrent = true)
        {
            if (frame == null)
            {
                return;
            }
            MonoFrame current = CurrentFrame;
            if (current != null && current != frame)
            {
                current.paused = dismissCurrent || pauseCurrent;
                if (dismissCurrent)
                {
                    current.dismissed = true;
                    current.gameObject.SetActive(false);
                }
            }
            frames.Remove(frame);
            frames.Add(frame);
            frame.hud = this;
            frame.paused = false;
            frame.dismissed = false;
            ShowBackground(true);
            frame.transform.SetAsLastSibling();
            frame.Show(data, animated);
        }

        /// <summary>
        /// Called when a frame hides: it leaves the stack, and the frame below, if it waits for
        /// it, resumes.
        /// </summary>
        public virtual void OnHide(MonoFrame frame)
        {
            bool wasTop = frame == CurrentFrame;
            frames.Remove(frame);
            MonoFrame top = CurrentFrame;
            if (top == null)
            {
                ShowBackground(false);
            }
            else if (wasTop && top.paused)
            {
                top.Resume(true);
            }
        }

        public bool Contains(MonoFrame frame)
        {
            return frames.Contains(frame);
        }

        public void HideAll()
        {
            var all = new List<MonoFrame>(frames);
            frames.Clear();
            for (int i = all.Count - 1; i >= 0; i--)
            {
                if (all[i] != null)
                {
                    all[i].Hide(false);
                }
            }
            ShowBackground(false);
        }

        public void ShowBackground(bool show)
        {
            if (background != null)
            {
                background.gameObject.SetActive(show);
            }
        }

        private void OnBackgroundClicked()
        {
            if (CurrentFrame != null && CurrentFrame.tapGroundToHide)
            {
                CurrentFrame.Hide();
            }
        }
    }
}

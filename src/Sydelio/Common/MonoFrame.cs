using UnityEngine;

namespace Sydelio.Common
{
    /// <summary>
    /// Base of every panel and popup. A HUD shows it and keeps it on its stack; Hide takes it off.
    /// </summary>
    public class MonoFrame : MonoBehaviour
    {
        [SerializeField]
        protected ButtonBase closeButton;

        // Set by frames that a tap on the HUD background may close.
        protected internal bool tapGroundToHide;

        // The HUD that last showed this frame; null for frames shown directly.
        internal HUD hud;

        // Set while a frame shown over this one waits to hand control back (see HUD.Show);
        // dismissed frames are hidden meanwhile.
        internal bool paused;
        internal bool dismissed;

        public bool IsActive
        {
            get { return gameObject.activeSelf; }
        }

        // Set on popups cloned from a prefab: they are destroyed when hidden, so each show is a
        // fresh copy whose Start runs again.
        public bool IsInstance { get; set; }

        protected virtual void Start()
        {
            if (closeButton != null)
            {
                closeButton.onClick.AddListener(() => Hide());
            }
        }

        public virtual void Show(object data = null, bool animated = false)
        {
            if (!gameObject.activeSelf)
            {
                gameObject.SetActive(true);
            }
        }

        public virtual void Hide(bool animated = true)
        {
            bool wasActive = gameObject.activeSelf;
            gameObject.SetActive(false);
            if (hud != null && hud.Contains(this))
            {
                hud.OnHide(this);
            }
            if (IsInstance && (wasActive || dismissed))
            {
                Destroy(gameObject);
            }
            dismissed = false;
            paused = false;
        }

        /// <summary>
        /// Back key: presses the visible close button when there is one, else hides.
        /// </summary>
        public virtual void Back(bool animate = true)
        {
            if (closeButton == null)
            {
                Hide(animate);
            }
            else if (closeButton.gameObject.activeInHierarchy && closeButton.interactable)
            {
                closeButton.onClick.Invoke();
            }
        }

        /// <summary>
        /// Called when the frame shown over this one hides and this one is on top again.
        /// </summary>
        public virtual void Resume(bool animated)
        {
            paused = false;
            dismissed = false;
            if (!gameObject.activeSelf)
            {
                gameObject.SetActive(true);
            }
        }
    }
}

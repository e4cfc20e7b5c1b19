/*
 * Base for counters that show an integer from CurrentValue and refresh it whenever the event under
 * KeyEvent fires, ignoring the event's payload.
 */
using TMPro;
using UnityEngine;

namespace Sydelio.Common
{
    /// <summary>
    /// Base of the coin, gem and spell counters: shows CurrentValue, refreshed when KeyEvent fires.
    /// </summary>
    public abstract class CurrencyInfo : MonoBehaviour
    {
        [SerializeField]
        protected TMP_Text txtValue;

        protected int KeyEvent = -1;

        protected abstract int CurrentValue { get; }

        protected abstract void SetUpKeyEvent();

        protected virtual void OnEnable()
        {
            // Must run first: subclasses set KeyEvent here, otherwise the listener is added under
            // -1.
            SetUpKeyEvent();
            ListenEvent();
            // Shows the current value at once, since no event may fire until the value changes.
            UpdateValue();
        }

        protected virtual void OnDisable()
        {
            // Removed on disable, so hidden counters stop being refreshed.
            RemoveEvent();
        }

        public void ListenEvent()
        {
            EventDispatcher.AddListener(KeyEvent, OnValueChanged);
        }

        public void RemoveEvent()
        {
            EventDispatcher.RemoveListener(KeyEvent, OnValueChanged);
        }

        private void OnValueChanged(object data)
        {
            UpdateValue();
        }

        private void UpdateValue()
        {
            if (txtValue != null)
            {
                txtValue.text = CurrentValue.ToString();
            }
        }
    }
}

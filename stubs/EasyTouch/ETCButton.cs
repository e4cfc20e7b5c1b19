// Stand-in for EasyTouch Controls' ETCButton: no touch input here. It holds `activated` and the press
// events (wired to the game's handlers in the scene), which the host or a test fires by hand.
using UnityEngine;
using UnityEngine.Events;

public class ETCButton : MonoBehaviour
{
    public class OnDownHandler : UnityEvent { }
    public class OnPressedHandler : UnityEvent { }
    public class OnUPHandler : UnityEvent { }

    public bool activated = true;

    public OnDownHandler onDown = new OnDownHandler();
    public OnPressedHandler onPressed = new OnPressedHandler();
    public OnUPHandler onUp = new OnUPHandler();
}

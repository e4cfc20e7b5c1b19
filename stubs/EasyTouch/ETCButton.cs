// Stand-in for EasyTouch Controls' ETCButton: no touch input here, so it only holds `activated`,
// the one member the game reads and sets.
using UnityEngine;

public class ETCButton : MonoBehaviour
{
    public bool activated = true;
}

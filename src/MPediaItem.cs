/*
 * Resets the assigned icon Image to its sprite's native size on request.
 */
using UnityEngine;
using UnityEngine.UI;

public class MPediaItem : MonoBehaviour
{
    [SerializeField]
    Image icon;

    public void OnNativesizeIcon()
    {
        Debug.Log("Native size");
        icon.SetNativeSize();

    }

}

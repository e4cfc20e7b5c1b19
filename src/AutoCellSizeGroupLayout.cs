/*
 * Scales the GridLayoutGroup's cell size once in Awake by ratioScale. For example, 100x100 at 1.5
 * becomes 150x150.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(GridLayoutGroup))]
public class AutoCellSizeGroupLayout : MonoBehaviour {
    [SerializeField, Range(0, 2f)] float ratioScale = 1f;
    private void Awake()
    {
        GetComponent<GridLayoutGroup>().cellSize *= ratioScale;
    }

}

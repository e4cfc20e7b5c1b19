/*
 * Draws the LineRenderer through this object's direct children. Awake clears the line, and each
 * SetPos call rebuilds listPos in sibling order and copies the children's current world positions.
 * Moving a child later needs another SetPos.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(LineRenderer))]
public class LineRendererTool : MonoBehaviour {
    public LineRenderer line;
    public List<Transform> listPos = new List<Transform>();

    private void Awake()
    {
        line = GetComponent<LineRenderer>();
        line.positionCount = 0;
    }

    public void SetPos()
    {
        listPos.Clear();
        for (int i = 0; i < transform.childCount; i++)
        {
            listPos.Add(transform.GetChild(i));
        }
        line.positionCount = listPos.Count;
        foreach (var pos in listPos)
        {
            line.SetPosition(listPos.IndexOf(pos), pos.transform.position);
        }
    }
}

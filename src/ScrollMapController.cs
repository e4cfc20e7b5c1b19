/*
 * Scrolls the story map's horizontal ScrollRect so that a level marker comes into view. Zones are
 * laid out left to right. The widths of the zones before the target's zone give its base offset,
 * and the sum of all widths gives the scroll limit. TargetLevel finds the level that lists a given
 * enemy and clicks it if it is unlocked.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
public class ScrollMapController : Singleton<ScrollMapController>
{
    [SerializeField] RectTransform[] zones;
    [SerializeField] ZoneName zone;
    [SerializeField] int level;

    private ScrollRect scroll;
    private StoryMapSelection storyMapSelection;


    private void Awake()
    {
        scroll = GetComponentInChildren<ScrollRect>();
        storyMapSelection = GetComponent<StoryMapSelection>();
    }

    /// <summary>
    /// Returns null when no item lists the enemy, false when the item is locked, and true after
    /// triggering its click.
    /// </summary>
    public bool? TargetLevel(int enemyID)
    {
        var item = storyMapSelection.GetStoryMapItem(enemyID);
        if (item == null) return null;
        if (!item.Unlocked) return false;
        item.OnClicked(); return true;
    }


    public void MoveToLevel(Transform target, int indexZone)
    {
        float finalPosX = 0;
        var scrollWidth = 0f;

        // indexZone is 1-based. With zone widths 1000, 1200 and 900 and indexZone 3, finalPosX is
        // -2200 and scrollWidth is -3100.
        for (int i = 0; i < zones.Length; i++)
        {
            if (i < indexZone - 1)
            {
                finalPosX -= zones[i].sizeDelta.x;
            }

            scrollWidth -= zones[i].sizeDelta.x;
        }

        // The target's x inside its zone is subtracted, and 100 is added so the target lands 100
        // units in from the left edge. The vertical position is kept.
        var targetPosition = new Vector2(finalPosX - target.rectTransform().anchoredPosition.x +
            100, scroll.content.anchoredPosition.y);


        // The tween is killed when the content reaches either end: x at 0 or above on the left, or
        // at scrollWidth + Screen.width or below on the right. For example, -3100 + 1080 gives
        // -2020.
        scroll.content.DOAnchorPos(targetPosition, 1.5f).OnUpdate(() =>
        {
            if (scroll.content.anchoredPosition.x >= 0)
            {
                scroll.content.DOKill();
            }

            if (scroll.content.anchoredPosition.x <= scrollWidth + Screen.width)
            {
                scroll.content.DOKill();
            }
        });
    }
}

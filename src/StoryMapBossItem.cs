/*
 * Story map entry for a boss level; it adds a boss icon and a gray material state to the normal
 * entry.
 */
using UnityEngine;
using UnityEngine.UI;

public class StoryMapBossItem : StoryMapNormalItem
{
	[SerializeField]
	private GameObject bossIcon;

	public override void SetSelected(Transform currentCharacter)
	{
		base.SetSelected(currentCharacter);
		ShowBossIcon(false);
	}

	public void ShowBossIcon(bool show)
	{
		// Acts only when the icon exists and is currently hidden, so once the icon is shown, later
		// calls change neither it nor the material.
		if (!(bossIcon == null) && !bossIcon.activeSelf)
		{
			bossIcon.SetActive(show);
			SetGrayButton(!show);
		}
	}

	public void SetGrayButton(bool grayEnable)
	{
		// Material index 1 is used when gray, 0 otherwise.
		GetComponent<Image>().material = Global.Instance.PrefabCache.GetMaterialColor(grayEnable ? 1 : 0);
	}

	public void SetReferenceObjectBoss(GameObject bossIcon, GameObject[] stars, GameObject mainBtn, GameObject lockGr, GameObject unlockGr)
	{
		this.bossIcon = bossIcon;
		// Passes null as the base setup's first reference.
		SetReferenceObject1(null, stars, mainBtn, lockGr, unlockGr);
	}
}

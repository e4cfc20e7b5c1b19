/*
 * Keeps a river strip following the main camera sideways. When UpdateSprite is called, it shows
 * BG1 on both renderers in zone 1 and BG2 otherwise.
 */
using UnityEngine;
public class RiverController : MonoBehaviour
{
    public Sprite BG1, BG2;
    public SpriteRenderer BG1Ren, BG2Ren;

    void Start()
    {

    }

    void Update()
    {
        transform.position = new Vector3(GameManager.Instance.MainCamera.transform.position.x, transform.position.y, 0);
    }

    public void UpdateSprite()
    {
        if (PrefData.CurrentZone == 1)
        {
            BG1Ren.sprite = BG1;
            BG2Ren.sprite = BG1;
        }
        else
        {
            BG1Ren.sprite = BG2;
            BG2Ren.sprite = BG2;
        }
    }
}

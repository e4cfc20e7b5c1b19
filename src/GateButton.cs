/*
 * Pulsing gate button that, while a player exists and the game state is Playing, turns a left
 * click or touch inside its own collider into a request for the player to go to the parent
 * LevelGate.
 */
using UnityEngine;
using DG.Tweening;

public class GateButton : MonoBehaviour
{
    private void Start()
    {
        transform.DOScale(1.2f, 0.3f).SetLoops(-1, LoopType.Yoyo);
    }

    void Update()
    {
        // Guards run from cheapest to most specific, so no screen-to-world conversion is done
        // without a player, Playing state and a fresh press.
        if (PlayerController.Instance == null) return;

        if (GameManager.Instance.gameState != GameState.Playing) return;

        if (!Input.GetMouseButtonDown(0)) return;
       
        //get position touch
        Vector2 clickPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);

        //check hit gate
        if (GetComponent<Collider2D>().OverlapPoint(clickPoint))
        {
            PlayerController.Instance.GoGate(transform.parent.GetComponent<LevelGate>());
        }

    }
}

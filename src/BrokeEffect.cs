/*
 * Break-apart animation made of four sprite pieces. DoAction switches each piece's Rigidbody2D to
 * Dynamic and gives it its own impulse. After 0.5 s it fades every piece out over 1.5 s, then
 * recycles the object 1.8 s after the fades begin.
 */
using UnityEngine;
using DG.Tweening;


public class BrokeEffect : MonoBehaviour
{
    [SerializeField]
    Rigidbody2D _piece1;
    [SerializeField]
    Rigidbody2D _piece2;
    [SerializeField]
    Rigidbody2D _piece3;
    [SerializeField]
    Rigidbody2D _piece4;

    public Vector2 Force1;
    public Vector2 Force2;
    public Vector2 Force3;
    public Vector2 Force4;

    void Start()
    {

    }



    public void DoAction()
    {
        // The pieces must become Dynamic before the impulse, because a force has no effect on a
        // non-dynamic body.
        _piece1.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;
        _piece1.AddForce(Force1, ForceMode2D.Impulse);


        _piece2.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;
        _piece2.AddForce(Force2, ForceMode2D.Impulse);

        _piece3.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;
        _piece3.AddForce(Force3, ForceMode2D.Impulse);

        _piece4.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;
        _piece4.AddForce(Force4, ForceMode2D.Impulse);

        // Tweens the X scale to 1 over 0.5 s and uses that tween's completion to start the fades.
        transform.DOScaleX(1, 0.5f).OnComplete(() =>
        {
            _piece1.GetComponent<SpriteRenderer>().DOFade(0, 1.5f);
            _piece2.GetComponent<SpriteRenderer>().DOFade(0, 1.5f);
            _piece3.GetComponent<SpriteRenderer>().DOFade(0, 1.5f);
            _piece4.GetComponent<SpriteRenderer>().DOFade(0, 1.5f);

            // Runs 0.3 s after the 1.5 s fade ends, so the pieces are fully transparent before
            // recycling; the method is found by its string name.
            Invoke("DestroyMe", 1.8f);
        });

    }

    public void DestroyMe()
    {
        gameObject.Recycle();
    }
}

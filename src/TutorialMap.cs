using UnityEngine;

/// <summary>
/// The tutorial level: its exit gate opens once every training dummy is down.
/// </summary>
public class TutorialMap : MonoBehaviour
{
    public static TutorialMap instance;

    [SerializeField]
    LevelGate gate;

    [SerializeField]
    Enemy0[] dummies;

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        if (gate) gate.Hide();
    }

    public void UpdateGate()
    {
        if (dummies != null)
        {
            foreach (var dummy in dummies)
            {
                if (dummy != null && dummy.gameObject.activeInHierarchy && !dummy.IsDead()) return;
            }
        }
        if (gate) gate.Show();
    }
}

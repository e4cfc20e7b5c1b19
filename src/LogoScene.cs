/*
 * Resets Time.timeScale to 1 on Awake, undoing any earlier pause; ShowSplash loads the splash
 * scene.
 */
using UnityEngine;

public class LogoScene : MonoBehaviour {

	void Awake()
	{
		Time.timeScale = 1;
	}

	//-------------------------- Show Splash ---------------------------------
	public void ShowSplash()
    {
        SceneManager.Instance.Load(SceneDefined.Index.Splash);
    }
}

using UnityEngine;

/// <summary>
/// The game's scene loader. Being global, it hides Unity's SceneManager in files that import
/// UnityEngine.SceneManagement, so it also hands LoadSceneAsync on to Unity's.
/// </summary>
public class SceneManager
{
    static SceneManager instance;

    public static SceneManager Instance
    {
        get { return instance ?? (instance = new SceneManager()); }
    }

    public void Load(SceneDefined.Index scene)
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene((int)scene);
    }

    public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
    {
        return UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(sceneBuildIndex);
    }
}

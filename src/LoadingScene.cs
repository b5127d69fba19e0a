using UnityEngine.SceneManagement;

public static class LoadingScene
{
    /// <summary>
    /// Opens the scene of that build index.
    /// </summary>
    public static void LoadScene(int sceneNumber)
    {
        SceneManager.LoadScene(sceneNumber);
    }
}

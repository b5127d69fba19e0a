using UnityEngine;

/// <summary>
/// Lives for the whole game and keeps what the cross-promotion server answered: the ad's texture,
/// its link and its status ("true" shows the dialog).
/// </summary>
public class GameManager : MonoBehaviour
{
    static GameManager instance;

    public bool b_ExitDialogEnable;
    public string boolyesno;
    public string link;
    public Texture2D texture;

    public static GameManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GameObject("GameManager").AddComponent<GameManager>();
                DontDestroyOnLoad(instance.gameObject);
            }
            return instance;
        }
    }
}

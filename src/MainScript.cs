using UnityEngine;
using DG.Tweening;

/// <summary>
/// The sandwich plate scene: the first character walks in, and only then can items be served.
/// The first-run tutorial's indicators and flags are kept here for BunGeneratorScript.
/// </summary>
public class MainScript : MonoBehaviour
{
    public static MainScript instance;

    public static bool isFirstCharacterArrived;
    public static bool isRunningForTheFirstTime;
    public static bool isSandWichDone;
    public static bool isAppleDone;
    public static bool isRedJuiceDone;

    public GameObject firstCharacter;
    public GameObject[] indicator = new GameObject[0];

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        isFirstCharacterArrived = false;
        firstCharacter.transform.DOMoveX(-2.08f, 1).OnComplete(() => isFirstCharacterArrived = true);
    }
}

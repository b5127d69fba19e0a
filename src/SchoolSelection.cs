using UnityEngine;

public class SchoolSelection : MonoBehaviour
{
    /// <summary>
    /// One flag per school scene, set once that scene has been played.
    /// </summary>
    public static bool[] arrayOfScenePlayed = new bool[4];
}

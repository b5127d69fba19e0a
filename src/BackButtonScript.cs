/*
 * Loads the scene named by goToSceneName on the frame Escape is pressed.
 */
using UnityEngine;
using UnityEngine.SceneManagement;


public class BackButtonScript : MonoBehaviour {
	public string goToSceneName;
	void Update () {
		if(Input.GetKeyDown(KeyCode.Escape))
		{

			SceneManager.LoadScene (goToSceneName);

		}
	
	}
}

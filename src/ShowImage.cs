/*
 * Declares three enums and a component that shows a promotional image: the sprite is built from
 * GameManager.Instance.texture, the parent is dimmed, the image slides to x 0, and the game pauses
 * once it arrives. crossbutton and addbutton resume time, clear the dim and slide the image off to
 * the left, and addbutton then opens GameManager.Instance.link.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.IO;
using System.Xml.Serialization;

public enum AMPosition
{
	Top,
	Bottom
}
public enum AccountName
{
    JalvaNex,
    GarleTec,
    BrameFen,
    TalriZa,
    BrataLio,
    SelvaLin,
    RenbeBex,
    SyvaDor

}
public enum GameType
{
	Game3D,
	Game2D

}

public class ShowImage : MonoBehaviour {
	public GameObject imageToDisplay;
   
    public void showimage()
    {
        
        Debug.Log("inside the function");


		// Nothing is shown unless boolyesno holds the string "true" and both link and texture are
		// set; otherwise only an analytics event is logged.
		if (GameManager.Instance.boolyesno == "true"  && GameManager.Instance.link != null && GameManager.Instance.texture != null)
		{
			// The rect covers the whole texture, and pivot (0, 0) puts the sprite's origin at its
			// bottom-left corner.
			Sprite readSprite = Sprite.Create (GameManager.Instance.texture, new Rect (0, 0, GameManager.Instance.texture.width, GameManager.Instance.texture.height), new Vector2 (0, 0));
			imageToDisplay.GetComponent<Image> ().sprite = readSprite;



			imageToDisplay.transform.parent.GetComponent<Image> ().DOColor (new Color (0f, 0f, 0f, 0.5f), 1f);

			imageToDisplay.transform.DOLocalMoveX (0f, 0.7f, false).SetDelay (0.2f).SetEase (Ease.OutBack).OnComplete (delegate {

				Analytics.LogEvent ("The People Who see Ad", "Dialog Appearance", 1);
				// Pausing waits until the slide has finished, so the slide plays at normal time.
				Time.timeScale = 0;
			});
		
		}
		else
		{
			Analytics.LogEvent ("Ad is not come", "Ad is not come", 1);
		}
    }




    //button functionality
    public void crossbutton()
    {
		// Time resumes first because the closing tweens use scaled time and would not move while
		// it is 0.
		Time.timeScale = 1;
		Analytics.LogEvent ("The People Who Press Cross Button", "Cross Button Press",1);
		imageToDisplay.transform.parent.GetComponent<Image>().DOColor(new Color(0f, 0f, 0f, 0f), 1f);

		imageToDisplay.transform.DOLocalMove (new Vector3(-11112.95f, -1.66f,1f), 0.7f).SetDelay (0.2f).SetEase (Ease.OutBack).OnComplete (delegate {

		  
		});


    }

	public void addbutton()
	{
		Time.timeScale = 1;
		Analytics.LogEvent ("The People Who Press Install Button","Cross Button Press", 1);
		imageToDisplay.transform.parent.GetComponent<Image>().DOColor(new Color(0f, 0f, 0f, 0f), 1f);

		imageToDisplay.transform.DOLocalMove (new Vector3(-11112.95f, -1.66f,1f), 0.7f).SetDelay (0.2f).SetEase (Ease.OutBack).OnComplete (delegate {

			
		});
		Application.OpenURL(GameManager.Instance.link);

	}



   
}

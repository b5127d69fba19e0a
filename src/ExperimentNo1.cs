/*
 * Runs a lab experiment in three stages chosen by state. First, each item in arrayOfItemsToPlace
 * is dragged onto its matching place. Next, the blue flask is dragged to the conical tube and
 * pours into it. Last, the tube is held to move its fill into a loading bar. Each touch handler
 * picks the stage by checking, in order, whether items remain, isAcidPoured and
 * isPouringCompleted. The shared stop flag blocks new picks while a drag or pour animation runs. A
 * bar reaching 0.8 triggers an explosion and the losing pop-up, while 0.5 up to 0.8 shows the next
 * button.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class ExperimentNo1 : MonoBehaviour
{
    [Header("For Characters")]
    public GameObject currentCharacter;

    [Header ("For the Blue Flusk")]
    public GameObject blueFlask;
    public GameObject pinkFlask;
    public BoxCollider2D conicalTube;
    public Image conicalTubeImage;
    /// <summary>
    /// Set only when the flask's pour-and-return tween chain finishes; this moves input from the
    /// pouring stage to the tapping stage.
    /// </summary>
    private bool isAcidPoured = false;

    [Header ("For tapping Task")]
    private bool isPouringCompleted = false;
    public ParticleSystem conicalTubePS;
    [Space(10)]
    public GameObject loadingBarBg;
    public Image loadingBarFill;
    public Transform losingPopUp;

    [Space(10)]
    public Transform tableObject;
    public GameObject nextButton;   
    public GameObject indicator;

    [Header("For Item placement")]
    public List<GameObject> arrayOfItemsToPlace = new List<GameObject>();
    public List<GameObject> arrayOfItemsPlacesForItems = new List<GameObject>();
    /// <summary>
    /// Index into both item lists, which are kept parallel so place i belongs to item i.
    /// </summary>
    private int selectedItemNumber = -1;

    [Header ("For Sounds")]
    public AudioClip waterPuttingSound;
    public AudioClip explosionSound;
    public GameObject screamingSound;

    [Header("For Particle System")]
    public ParticleSystem hitPS;
    public ParticleSystem fireworkPS;
    public ParticleSystem shinePS;
    public ParticleSystem explosionPS;

    //For touch 
    private Camera myCamera;
    private Vector3 location;
    private GameObject selectedItem;
    private bool stop = false;
    private Vector3 previousPosition;
    private Vector3 offset;
    private Vector3 curScreenPoint;
    private Vector3 curPosition;

    void Start()
    {
        myCamera = Camera.main;
        currentCharacter.transform.DOMoveX(-2.08f, 1);
        // The table slides in first, and only then does the first item slide on screen. Later
        // items arrive one at a time after each placement.
        tableObject.DOLocalMoveY(-208, 1).OnComplete(()=> arrayOfItemsToPlace[0].transform.DOMoveX(2.62f, 1));
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0)) // Checks for the mouse down press.
        {
            OnTouchBegin();
        }
        else
        if (Input.GetMouseButtonUp(0))  // Checks for the mouse being released.
        {
            OnTouchEnded();
        }
        else
        if (Input.GetMouseButton(0))  // Checks if the mouse is being held down.
        {
            OnTouchMoved();
        }
    }

    void OnTouchBegin()
    {
        location = myCamera.ScreenToWorldPoint(Input.mousePosition);
        location.z = 0;
        if (!stop)
        {
            if (arrayOfItemsToPlace.Count != 0)
            {
                for (int i = 0; i < arrayOfItemsToPlace.Count; ++i)
                {
                    // Items are hit-tested by sprite bounds with z flattened to 0. Picking one
                    // shows its target place's sprites at half alpha as a hint.
                    if (arrayOfItemsToPlace[i].GetComponent<SpriteRenderer>().bounds.Contains(location))
                    {
                        SoundManager.instance.PlayEffect(SoundManager.instance.buttonClick);
                        selectedItemNumber = i;
                        var tempAuro = arrayOfItemsPlacesForItems[selectedItemNumber].GetComponentsInChildren<SpriteRenderer>();
                        foreach (var item in tempAuro)
                        {
                            item.color = new Color(1f, 1f, 1f, 0.5f);
                        }
                        selectedItem = arrayOfItemsToPlace[i];
                        previousPosition = selectedItem.transform.position;
                        stop = true;
                        selectedItem.transform.DOPause();
                        var spriteChildren = selectedItem.GetComponentsInChildren<SpriteRenderer>();
                        foreach (var item in spriteChildren)
                        {
                            item.sortingOrder += 100;
                        }
                        offset = selectedItem.transform.position - myCamera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0f));
                        break;
                    }
                }
            }
            else if (!isAcidPoured)
            {
                // Pouring stage: only the blue flask can be picked, and the indicator then points
                // at the tube.
                if (blueFlask.GetComponent<SpriteRenderer>().bounds.Contains(location))
                {
                    SoundManager.instance.PlayEffect(SoundManager.instance.buttonClick);
                    selectedItem = blueFlask;
                    previousPosition = selectedItem.transform.position;
                    stop = true;
                    selectedItem.transform.DOPause();
                    var spriteChildren = selectedItem.GetComponentsInChildren<SpriteRenderer>();
                    foreach (var item in spriteChildren)
                    {
                        item.sortingOrder += 100;
                    }
                    offset = selectedItem.transform.position - myCamera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0f));

                    indicator.SetActive(true);
                    indicator.transform.position = new Vector3(-1.63f, 1.31f, 0);
                    indicator.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 130));
                    // The indicator bobs between two fixed points, looping until it is paused.
                    indicator.transform.DOMove(new Vector3(-1.63f, 1.7f, 0), 0.5f).SetLoops(-1, LoopType.Restart);
                }
            }
            else if (!isPouringCompleted) //For tapping Task
            {
                // Tapping stage: pressing on the tube grabs it and starts its particles until
                // release or completion.
                if (conicalTube.bounds.Contains(location))
                {
                    SoundManager.instance.PlayEffect(SoundManager.instance.buttonClick);
                    selectedItem = conicalTube.gameObject;
                    previousPosition = selectedItem.transform.position;
                    stop = true;
                    selectedItem.transform.DOPause();
                    var spriteChildren = selectedItem.GetComponentsInChildren<SpriteRenderer>();
                    foreach (var item in spriteChildren)
                    {
                        item.sortingOrder += 100;
                    }
                    offset = selectedItem.transform.position - myCamera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0f));
                    conicalTubePS.Play();
                }
            }
        }
    }

    void OnTouchMoved()
    {
        if (selectedItem != null)
        {
            Vector3 p = new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0f);
            Vector3 movePosition = myCamera.ScreenToWorldPoint(p) + offset;
            selectedItem.transform.position = movePosition;
            if (arrayOfItemsToPlace.Count != 0)
            {
                // Any overlap with the item's own place counts as placed; overlapping another
                // item's place does nothing.
                if (arrayOfItemsPlacesForItems[selectedItemNumber].GetComponent<SpriteRenderer>().bounds.Intersects(selectedItem.GetComponent<SpriteRenderer>().bounds))
                {
                    GameObject temp = selectedItem;
                    selectedItem = null;
                    stop = false;
                    var children = arrayOfItemsPlacesForItems[selectedItemNumber].GetComponentsInChildren<SpriteRenderer>();
                    foreach (var item in children)
                    {
                        // The place's sprites turn fully opaque, except one named baseWhite, which
                        // stays invisible.
                        item.color = new Color(1f, 1f, 1f, 1f);
                        if (item.name == "baseWhite")
                        {
                            item.color = new Color(1f, 1f, 1f, 0f);
                        }
                    }

                    temp.SetActive(false);
                    // Removing the same index from both lists keeps them aligned for the next
                    // pick.
                    arrayOfItemsToPlace.RemoveAt(selectedItemNumber);
                    arrayOfItemsPlacesForItems.RemoveAt(selectedItemNumber);
                    SoundManager.instance.PlayEffect(SoundManager.instance.arrayOfCheerUps[Random.Range(0, SoundManager.instance.arrayOfCheerUps.Length)]);
                    shinePS.transform.position = temp.transform.position;
                    shinePS.Play();
                    // After the last item is placed the blue flask slides in; otherwise the next
                    // item, now at index 0, slides in.
                    if (arrayOfItemsToPlace.Count == 0)
                    {
                        blueFlask.transform.DOMoveX(2.73f, 1);
                    }
                    else
                    {
                        arrayOfItemsToPlace[0].transform.DOMoveX(2.62f, 1);
                    }
                }
            }
            else if (!isAcidPoured)
            {
                // As soon as the flask touches the tube, the drag ends and a tween chain takes
                // over. The flask tilts and jumps to the pour point, the pour sound and particles
                // play while the tube image fills over 2 s, then the flask tilts back, jumps home
                // and slides off. stop, set when the flask was picked, is cleared only in the last
                // callback.
                if (conicalTube.bounds.Intersects(selectedItem.GetComponent<SpriteRenderer>().bounds))
                {
                    GameObject temp = selectedItem;
                    // Clearing selectedItem here keeps OnTouchEnded from snapping the flask back
                    // mid-animation.
                    selectedItem = null;
                    indicator.SetActive(false);
                    indicator.transform.DOPause();
                    temp.transform.DORotate(new Vector3(0, 0, 68.246f), 1);
                    temp.transform.DOJump(new Vector3(-0.746f, 1.534f, 0), 1, 1, 1).OnComplete(() =>
                    {
                        SoundManager.instance.PlayLoop(waterPuttingSound);
                        temp.transform.Find("PouringPS").GetComponent<ParticleSystem>().Play();
                        conicalTubeImage.DOFillAmount(1f, 2).OnComplete(() =>
                        {
                            SoundManager.instance.StopLoop();
                            temp.transform.DORotate(new Vector3(0f, 0f, 0f), 1);
                            temp.transform.DOJump(previousPosition, 1, 1, 1).OnComplete(() =>
                            {
                                temp.transform.DOMoveX(11.01f, 1);
                                stop = false;
                                isAcidPoured = true;
                                indicator.SetActive(true);
                                indicator.transform.position = new Vector3(-1.245f, -0.009f, 0f);
                                indicator.transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
                                indicator.transform.DOMove(new Vector3(-1.05f, -0.417f, 0f), 0.5f).SetLoops(-1);

                                loadingBarBg.SetActive(true);
                            });
                        });
                    });
                }
            }
            else if (!isPouringCompleted) //For tapping Task
            {
                // The tube stays pinned at its start. location is set only on press, so this tests
                // where the hold began, and filling continues each held frame until the bar is
                // full.
                selectedItem.transform.position = previousPosition;
                if (conicalTube.bounds.Contains(location)  && loadingBarFill.fillAmount != 1f)
                {
                    // Each held frame moves 0.01 of fill from the tube image to the bar. From an
                    // empty bar, about 50 frames bring it to 0.5 and the tube down to 0.5.
                    loadingBarFill.fillAmount += 0.01f;
                    conicalTubeImage.fillAmount -= 0.01f;
                    // The pink flask's white base fades in with the bar while its pink base fades
                    // out with the tube.
                    pinkFlask.transform.Find("baseWhite").GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, loadingBarFill.fillAmount);
                    pinkFlask.transform.Find("basePink").GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, conicalTubeImage.fillAmount);
                    // At 0.8 or more the stage is lost: input stops, the character screams and
                    // runs in a loop, the explosion and scream play, next is hidden, and the
                    // losing pop-up slides in after 2 s.
                    if (loadingBarFill.fillAmount >= 0.8f)
                    {
                        isPouringCompleted = true;
                        GameObject temp = selectedItem;
                        selectedItem = null;
                        stop = true;
                        indicator.SetActive(false);
                        indicator.transform.DOPause();
                        conicalTubePS.Stop();
                        currentCharacter.GetComponent<Animator>().Play("CHARACTER_Scream");
                        currentCharacter.transform.DOMoveX(2.6f, 4).SetEase(Ease.Linear).SetLoops(-1);
                        if (!explosionPS.isPlaying)
                        {
                            explosionPS.Play();
                        }
                        SoundManager.instance.PlayLoop(explosionSound);
                        screamingSound.SetActive(true);
                        nextButton.SetActive(false);
                        losingPopUp.DOLocalMoveY(-193.8f, 1).SetDelay(2f);
                    }
                    else if (loadingBarFill.fillAmount >= 0.5f && loadingBarFill.fillAmount <0.8f)
                    {
                        Debug.Log("success");
                        nextButton.SetActive(true);
                    }
                }        
            }
        }
    }

    void OnTouchEnded()
    {
        if (selectedItem != null)
        {
            SoundManager.instance.StopLoop();
            if (arrayOfItemsToPlace.Count != 0)
            {
                // Item-stage release hides the place hint completely and clears the index.
                var tempAuro = arrayOfItemsPlacesForItems[selectedItemNumber].GetComponentsInChildren<SpriteRenderer>();
                foreach (var item in tempAuro)
                {
                    item.color = new Color(1f, 1f, 1f, 0f);
                }
                selectedItemNumber = -1;
            }
            else if (!isPouringCompleted)
            {
                // Tapping-stage release stops the tube particles. An early release of the flask
                // falls through to the shared reset below.
                conicalTubePS.Stop();
            }
            // Restarts tweens paused at pick, then snaps the object to where the drag began.
            selectedItem.transform.DORestart(true);

            indicator.SetActive(false);
            indicator.transform.DOPause();

            var spriteChildren = selectedItem.GetComponentsInChildren<SpriteRenderer>();
            foreach (var item in spriteChildren)
            {
                item.sortingOrder -= 100;
            }
            selectedItem.transform.position = previousPosition;
            selectedItem = null;
            stop = false;
        }
    }

    public void GoToNextTool()
    {
        // Ends the tapping stage, so the tube can no longer be held.
        isPouringCompleted = true;
    }

    //This will be called on losing pop-up
    public void RefreshThisLevel()
    {
        // The loop sound is stopped first, then the experiment scene is unloaded and loaded again
        // additively.
        SoundManager.instance.StopLoop();
        SceneManager.UnloadScene("3.2.1.AcidBaseReactionScene");
        SceneManager.LoadSceneAsync("3.2.1.AcidBaseReactionScene", LoadSceneMode.Additive);
    }

    //Event - This Event will be called from Next Button
    public void GoToBackLabScene()
    {
        // Hides next and stops the loop, unloads the experiment scene, and asks LabCleaningScene
        // to show the experiment buttons.
        nextButton.SetActive(false);
        SoundManager.instance.StopLoop();
        SceneManager.UnloadScene("3.2.1.AcidBaseReactionScene");
        LabCleaningScene.instance.ShowExperimentButtons();
    }
}

/*
 * Runs a four-stage drag-and-drop experiment: pour water from a jug into a glass, drag a dropper
 * from a colour bottle onto the glass, hold the dropper to squeeze colour in while a loading bar
 * fills, then tip a spoon of powder into the glass so a coloured snow layer grows. Update turns
 * mouse state into OnTouchBegin, OnTouchMoved and OnTouchEnded, and each handler picks the current
 * stage from isWaterPouredToGlass, isColorPouringDone, selectedDroppper and isPowderPoured,
 * checked in that order. The handlers share stop and selectedItem: a press can pick an item only
 * while stop is false. A drag that reaches the glass clears selectedItem and starts a DOTween
 * chain whose last callback sets the next stage flag. Releasing anywhere else snaps the item back.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ExperimentNo2 : MonoBehaviour
{
    [Header("For Characters")]
    public GameObject currentCharacter;

    public Transform tableObject;
    public GameObject glassObject;
    public GameObject jugObject;
    /// <summary>
    /// Stage flags. Each is set once, when its stage's tween chain finishes or, for colour, when
    /// the dropper first reaches the glass. No code here resets any of them, so the stages only
    /// move forward.
    /// </summary>
    private bool isWaterPouredToGlass;
    private bool isColorPouringDone;
    /// <summary>
    /// The digit read from the picked bottle's name. It indexes both arrayOfColorLayers and
    /// arrayOfSnowLayers, so the two arrays must list colours in the same order.
    /// </summary>
    private int selectedColorNumber;
    private bool isTouchedGlass;
    [Header("For Color Bottles")]
    public GameObject[] arrayOfColorBottles = new GameObject[0];
    public Sprite[] arrayOfColorLayers = new Sprite[0];
    [Header("For Color changing task")]
    public SpriteRenderer myColorMixtureLayer;
    /// <summary>
    /// Set when a dropper reaches the glass and cleared when the squeeze bar fills. While it is
    /// non-null, presses and moves run the squeeze stage instead of the powder stage.
    /// </summary>
    public GameObject selectedDroppper;
    [Header("For Powder Task")]
    public GameObject powderBowl;
    public Sprite[] arrayOfSnowLayers = new Sprite[0];
    private bool isPowderPoured;
    public SpriteRenderer snowLayer;
    [Space(10)]
    public GameObject loadingBarBg;
    public Image loadingBarFill;
    public Transform losingPopUp;
    [Space(10)]
    public GameObject nextButton;
    public GameObject indicator;
    [Header("For Sounds")]
    public AudioClip waterPuttingSound;
    public AudioClip flouringSound;
    public AudioClip snowIncreasingSound;
    [Header("For Particle System")]
    public ParticleSystem hitPS;
    public ParticleSystem fireworkPS;

    private Camera myCamera;
    private Vector3 location;

    /// <summary>
    /// The object that follows the pointer. It is null when nothing is held, and also once a drop
    /// on the glass has been accepted, which makes later moves and the release do nothing.
    /// </summary>
    private GameObject selectedItem;

    /// <summary>
    /// True while an item is held or a pour animation is running. OnTouchBegin ignores presses
    /// until a release or an animation callback sets it back to false.
    /// </summary>
    private bool stop = false;

    /// <summary>
    /// World position at pick-up. It is the snap-back target on release and the jump-back target
    /// after pouring.
    /// </summary>
    private Vector3 previousPosition;
    /// <summary>
    /// Keeps the grab point fixed relative to the item, so the item does not jump to centre on the
    /// pointer.
    /// </summary>
    private Vector3 offset;

    private Vector3 curScreenPoint, curPosition;

    /// <summary>
    /// Set when pressing the already-lowered dropper, so OnTouchEnded does not lower its sorting
    /// order a second time.
    /// </summary>
    private bool isSortingOrderToDown;

    // Start is called before the first frame update
    void Start()
    {
        myCamera = Camera.main;
        currentCharacter.transform.DOMoveX(-2.08f, 1f);
        // The glass and jug start moving only after the table's one-second move completes, while
        // the character slides in alongside the table.
        tableObject.DOLocalMoveY(-208f, 1f).OnComplete(() =>
        {
            glassObject.transform.DOMoveX(0f, 1f);
            jugObject.transform.DOMoveX(2.75f, 1f);
        });
    }

    // Update is called once per frame
    void Update()
    {

        // Down, up and held are tested in that order, so on the press frame only OnTouchBegin runs
        // and dragging starts on the next held frame.
        if (Input.GetMouseButtonDown(0))
        {
            OnTouchBegin();
        }
        else if (Input.GetMouseButtonUp(0))
        {
            OnTouchEnded();
        }
        else if (Input.GetMouseButton(0))
        {
            OnTouchMoved();
        }

    }

    private void OnTouchBegin()
    {

        location = myCamera.ScreenToWorldPoint(Input.mousePosition);
        // Sets z to 0 so the hit point is tested on the z=0 plane whatever the camera's depth.
        location.z = 0f;

        if (!stop)
        {
            if (!isWaterPouredToGlass)
            {
                if (jugObject.GetComponent<SpriteRenderer>().bounds.Contains(location))
                {
                    SoundManager.instance.PlayEffect(SoundManager.instance.buttonClick);
                    selectedItem = jugObject;
                    previousPosition = selectedItem.transform.position;
                    stop = true;

                    // Pauses any slide-in tween still running on the item so it does not fight the
                    // drag. OnTouchEnded restarts it.
                    selectedItem.transform.DOPause();

                    // Raises every child sprite by 100 so the dragged item draws over the scene.
                    // The release or a drop on the glass lowers them again.
                    SpriteRenderer[] arrayOfObjs = selectedItem.GetComponentsInChildren<SpriteRenderer>();
                    foreach (SpriteRenderer obj in arrayOfObjs)
                    {
                        obj.sortingOrder += 100;
                    }

                    // Example: jug at (2.75, 0) and pointer at (2.5, 0.2) give an offset of (0.25,
                    // -0.2), which OnTouchMoved adds to every pointer position.
                    offset = selectedItem.transform.position - myCamera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0f));

                    indicator.SetActive(true);
                    indicator.transform.position = new Vector3(-0.02f, -0.43f, 0f);
                    indicator.transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, 130f));
                    // The hint bobs from y -0.43 to 0.07 every half second and loops until a drop
                    // or a release hides it.
                    indicator.transform.DOMove(new Vector3(-0.02f, 0.07f, 0f), 0.5f).SetLoops(-1);
                }
            }
            else if (!isColorPouringDone)
            {
                // Each bottle is expected to have a child named "dropper". Its sprite bounds are
                // the hit area.
                for (int i = 0; i < arrayOfColorBottles.Length; i++)
                {
                    SpriteRenderer dropper = arrayOfColorBottles[i].transform.Find("dropper").GetComponent<SpriteRenderer>();
                    if (dropper.bounds.Contains(location))
                    {
                        SoundManager.instance.PlayEffect(SoundManager.instance.buttonClick);
                        selectedItem = dropper.gameObject;
                        previousPosition = selectedItem.transform.position;
                        stop = true;
                        selectedItem.transform.DOPause();
                        offset = selectedItem.transform.position - myCamera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0f));

                        SpriteRenderer[] arrayOfObjs = selectedItem.GetComponentsInChildren<SpriteRenderer>();
                        foreach (SpriteRenderer obj in arrayOfObjs)
                        {
                            obj.sortingOrder += 100;
                        }
                        // Canvases under the dropper are raised too, so their UI stays layered
                        // with the sprites.
                        Canvas[] arrayOfObjsCanvas = selectedItem.GetComponentsInChildren<Canvas>();
                        foreach (Canvas obj in arrayOfObjsCanvas)
                        {
                            obj.sortingOrder += 100;
                        }

                        indicator.SetActive(true);
                        indicator.transform.position = new Vector3(-1.76f, -0.43f, 0f);
                        indicator.transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, 130f));
                        indicator.transform.DOMove(new Vector3(-1.76f, 0.07f, 0f), 0.5f).SetLoops(-1);
                    }
                }
            }
            else if (selectedDroppper != null)
            {
                // The dropper was already lowered when it reached the glass. So it is not raised
                // here, and isSortingOrderToDown tells OnTouchEnded to leave it alone.
                if (selectedDroppper.GetComponent<SpriteRenderer>().bounds.Contains(location))
                {
                    SoundManager.instance.PlayEffect(SoundManager.instance.buttonClick);
                    selectedItem = selectedDroppper;
                    previousPosition = selectedItem.transform.position;
                    stop = true;
                    selectedItem.transform.DOPause();
                    offset = selectedItem.transform.position - myCamera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0f));
                    isSortingOrderToDown = true;
                }
            }
            else if (!isPowderPoured)
            {
                // The spoon is looked up by child name on every press, so renaming it in the scene
                // breaks this stage.
                if (powderBowl.transform.Find("Spoone").GetComponent<SpriteRenderer>().bounds.Contains(location))
                {
                    SoundManager.instance.PlayEffect(SoundManager.instance.buttonClick);
                    selectedItem = powderBowl.transform.Find("Spoone").gameObject;
                    previousPosition = selectedItem.transform.position;
                    stop = true;
                    selectedItem.transform.DOPause();

                    SpriteRenderer[] arrayOfObjs = selectedItem.GetComponentsInChildren<SpriteRenderer>();
                    foreach (SpriteRenderer obj in arrayOfObjs)
                    {
                        obj.sortingOrder += 100;
                    }

                    offset = selectedItem.transform.position - myCamera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0f));

                    indicator.SetActive(true);
                    indicator.transform.position = new Vector3(-1.76f, -0.43f, 0f);
                    indicator.transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, 130f));
                    indicator.transform.DOMove(new Vector3(-1.76f, 0.07f, 0f), 0.5f).SetLoops(-1);
                }
            }
        }
    }

    void OnTouchMoved()
    {

        if (selectedItem != null)
        {
            var curScreenPoint = new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0f);
            // The pointer moves through the same offset taken at pick-up.
            var curPosition = myCamera.ScreenToWorldPoint(curScreenPoint) + offset;
            selectedItem.transform.position = curPosition;
            if (!isWaterPouredToGlass)
            {
                // The jug counts as dropped as soon as its sprite bounds overlap the glass's,
                // without waiting for release.
                if (glassObject.GetComponent<SpriteRenderer>().bounds.Intersects(selectedItem.GetComponent<SpriteRenderer>().bounds))
                {
                    // temp keeps the jug for the callbacks below. stop stays true until the last
                    // one, so input stays locked for about four seconds of animation.
                    GameObject temp = selectedItem;
                    selectedItem = null;


                    indicator.SetActive(false);
                    indicator.transform.DOPause();

                    hitPS.transform.position = temp.transform.position;
                    hitPS.Play();
                    SoundManager.instance.PlayEffect(SoundManager.instance.hitPSEffect);
                    // Chain: tilt and jump to the pouring spot (1 s), play the pour particles
                    // while the water layer scales up (2 s), then tilt back and jump to
                    // previousPosition (1 s).
                    temp.transform.DORotate(new Vector3(0f, 0f, 53.716f), 1f);
                    temp.transform.DOJump(new Vector3(1.895f, 0.313f, 0f), 1f, 1, 1f).OnComplete(() =>
                    {
                        SoundManager.instance.PlayLoop(waterPuttingSound);
                        temp.transform.Find("PouringPS").GetComponent<ParticleSystem>().Play();
                        glassObject.transform.Find("WaterLayer").DOScale(1f, 2f).OnComplete(() =>
                        {
                            SoundManager.instance.StopLoop();

                            temp.transform.DORotate(new Vector3(0f, 0f, 0f), 1f);
                            temp.transform.DOJump(previousPosition, 1f, 1, 1f).OnComplete(() =>
                            {
                                // The jug slides off to x 11.01, and only then does the next stage
                                // unlock.
                                temp.transform.DOMoveX(11.01f, 1f);

                                SoundManager.instance.PlayEffect(SoundManager.instance.arrayOfCheerUps[Random.Range(0, SoundManager.instance.arrayOfCheerUps.Length)]);

                                stop = false;
                                isWaterPouredToGlass = true;
                                glassObject.transform.DOMoveX(-1.74f, 1f);
                                for (int i = 0; i < arrayOfColorBottles.Length; i++)
                                {
                                    // The bottles arrive one by one: bottle 0 reaches x 0.7 at
                                    // once, and bottle 2 reaches x 2.7 after a one-second delay.
                                    arrayOfColorBottles[i].transform.DOMoveX(0.7f + i, 1f).SetDelay(i / 2f);
                                }
                            });
                        });
                    });
                }
            }
            else if (!isColorPouringDone)
            {
                if (!isTouchedGlass)
                {
                    if (glassObject.GetComponent<SpriteRenderer>().bounds.Intersects(selectedItem.GetComponent<SpriteRenderer>().bounds))
                    {
                        GameObject temp = selectedItem;
                        // Remembered so the next press can grab this dropper for squeezing.
                        // isColorPouringDone becomes true now, so selectedDroppper is what now
                        // selects the squeeze stage.
                        selectedDroppper = temp;
                        selectedItem = null;
                        // The input lock is released at once because the next step needs a fresh
                        // press on the dropper.
                        stop = false;
                        isTouchedGlass = true;
                        isColorPouringDone = true;

                        indicator.SetActive(false);
                        indicator.transform.DOPause();

                        // Reads the character at index 13 of the bottle's name as one digit. If it
                        // is '3', selectedColorNumber is 3, and colour layer 3 and snow layer 3
                        // are used. A name shorter than 14 characters or without a digit there
                        // throws.
                        selectedColorNumber = int.Parse(temp.transform.parent.name[13].ToString());
                        myColorMixtureLayer.sprite = arrayOfColorLayers[selectedColorNumber];

                        // Lowered here instead of on release because the dropper now stays in
                        // place over the glass.
                        SpriteRenderer[] arrayOfObjs = temp.GetComponentsInChildren<SpriteRenderer>();
                        foreach (SpriteRenderer obj in arrayOfObjs)
                        {
                            obj.sortingOrder -= 100;
                        }
                        Canvas[] arrayOfObjsCanvas = temp.GetComponentsInChildren<Canvas>();
                        foreach (Canvas obj in arrayOfObjsCanvas)
                        {
                            obj.sortingOrder -= 100;
                        }

                        hitPS.transform.position = temp.transform.position;
                        hitPS.Play();
                        SoundManager.instance.PlayEffect(SoundManager.instance.hitPSEffect);
                        temp.transform.DOMove(new Vector3(-1.74f, -0.03f, 0f), 1f).OnComplete(() =>
                        {
                            SoundManager.instance.PlayEffect(SoundManager.instance.arrayOfCheerUps[Random.Range(0, SoundManager.instance.arrayOfCheerUps.Length)]);
                        });
                        loadingBarBg.SetActive(true);
                    }
                }
            }
            else if (selectedDroppper != null)
            {
                // While squeezing, the dropper is held where it was pressed instead of following
                // the pointer.
                selectedItem.transform.position = previousPosition;

                // Every held frame adds 0.01 to the bar and uses the same value as the mixture's
                // alpha. After 50 frames both are 0.5. Releasing early keeps the progress, because
                // nothing here resets the fill.
                float amount = loadingBarFill.fillAmount + 0.01f;
                loadingBarFill.fillAmount = amount;
                myColorMixtureLayer.color = new Color(1f, 1f, 1f, amount);
                // After about 100 held frames the bar is full and the stage ends.
                if (loadingBarFill.fillAmount == 1f)
                {
                    isSortingOrderToDown = false;
                    selectedDroppper = null;
                    loadingBarBg.SetActive(false);
                    loadingBarFill.fillAmount = 0f;

                    fireworkPS.transform.position = Vector3.zero;
                    fireworkPS.Play();
                    SoundManager.instance.PlayEffect(SoundManager.instance.hitPSEffect);

                    GameObject temp = selectedItem;
                    selectedItem = null;
                    isColorPouringDone = true;
                    // The dropper rises off-screen. Then the bottles leave with the same
                    // half-second stagger, and the powder bowl slides in after a 2 s delay.
                    temp.transform.DOMoveY(4.72f, 1f).OnComplete(() =>
                    {
                        stop = false;
                        for (int i = 0; i < arrayOfColorBottles.Length; i++)
                        {
                            arrayOfColorBottles[i].transform.DOMoveX(10f + i, 1f).SetDelay(i / 2f);
                        }
                        powderBowl.transform.DOMoveX(2.314295f, 1f).SetDelay(2f);
                    });
                }
            }
            else if (!isPowderPoured)
            {
                // As with the jug, overlapping the glass alone counts as the drop.
                if (glassObject.GetComponent<SpriteRenderer>().bounds.Intersects(selectedItem.GetComponent<SpriteRenderer>().bounds))
                {
                    GameObject temp = selectedItem;
                    selectedItem = null;


                    indicator.SetActive(false);
                    indicator.transform.DOPause();

                    // The spoon is lowered here because selectedItem is now null, so OnTouchEnded
                    // will not lower it.
                    SpriteRenderer[] arrayOfObjs = temp.GetComponentsInChildren<SpriteRenderer>();
                    foreach (SpriteRenderer obj in arrayOfObjs)
                    {
                        obj.sortingOrder -= 100;
                    }
                    Canvas[] arrayOfObjsCanvas = temp.GetComponentsInChildren<Canvas>();
                    foreach (Canvas obj in arrayOfObjsCanvas)
                    {
                        obj.sortingOrder -= 100;
                    }

                    temp.transform.DORotate(new Vector3(0f, 0f, 19.96f), 1f);
                    // The jump out is in local coordinates under the bowl, while the jump back
                    // uses the world-space previousPosition.
                    temp.transform.DOLocalJump(new Vector3(-3.748f, 1.304f, 0f), 1f, 1, 1f).OnComplete(() =>
                    {
                        SoundManager.instance.PlayLoop(flouringSound);
                        temp.transform.Find("SaltPS").GetComponent<ParticleSystem>().Play();
                        // Pouring ends when the powder inside the spoon has shrunk to nothing over
                        // 2 s.
                        temp.transform.Find("polymorPowderInSpoon").DOScale(0f, 2f).OnComplete(() =>
                        {
                            SoundManager.instance.StopLoop();

                            temp.transform.DORotate(new Vector3(0f, 0f, 0f), 1f);
                            temp.transform.DOJump(previousPosition, 1f, 1, 1f).OnComplete(() =>
                            {
                                temp.transform.DOMoveX(11.01f, 1f);
                                stop = false;
                                isPowderPoured = true;
                                SoundManager.instance.PlayEffect(snowIncreasingSound);
                                glassObject.transform.Find("WhiteSmoke").GetComponent<ParticleSystem>().Play();
                                // The snow sprite is chosen with the colour index picked during
                                // the dropper stage.
                                glassObject.transform.Find("SnowLayer").GetComponent<SpriteRenderer>().sprite = arrayOfSnowLayers[selectedColorNumber];
                                glassObject.transform.Find("SnowLayer").DOScale(1f, 3f).SetDelay(1f).OnComplete(() =>
                                {
                                    // The next button appears only after the snow layer has grown
                                    // for 3 s following a 1 s delay.
                                    nextButton.SetActive(true);
                                });
                            });
                        });
                    });
                }
            }
        }
    }

    void OnTouchEnded()
    {
        // Runs only if an item is still held, meaning it was released away from the glass or the
        // squeeze was let go early.
        if (selectedItem != null)
        {
            SoundManager.instance.StopLoop();
            // Restarts from the beginning the tweens paused at pick-up.
            selectedItem.transform.DORestart();

            indicator.SetActive(false);
            // The indicator's tween is killed here, not paused, which ends its endless loop.
            indicator.transform.DOKill();

            if (!isSortingOrderToDown)
            {
                SpriteRenderer[] arrayOfObjs = selectedItem.GetComponentsInChildren<SpriteRenderer>();
                foreach (SpriteRenderer obj in arrayOfObjs)
                {
                    obj.sortingOrder -= 100;
                }
                Canvas[] arrayOfObjsCanvas = selectedItem.GetComponentsInChildren<Canvas>();
                foreach (Canvas obj in arrayOfObjsCanvas)
                {
                    obj.sortingOrder -= 100;
                }
            }

            // Cleared on every release so the next pick-up raises and lowers sorting order
            // normally.
            isSortingOrderToDown = false;

            // Snaps the item back to where it was grabbed and frees input for a new press.
            selectedItem.transform.position = previousPosition;
            selectedItem = null;
            stop = false;
        }
    }

    /// <summary>
    /// Hides the next button, unloads the scene by its name, and asks the shared LabCleaningScene
    /// instance to show its experiment buttons again.
    /// </summary>
    public void GoToBackLabScene()
    {
        nextButton.SetActive(false);
        SceneManager.UnloadScene("3.2.2.ColorSnowScene");
        LabCleaningScene.instance.ShowExperimentButtons();
    }
}

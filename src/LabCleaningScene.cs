/*
 * Runs a staged, touch-driven lab cleanup: trash is dragged into a bin, then a cloth wipes wall
 * dust, a sponge wipes water splashes and a broom sweeps floor dirt. After that, touching a table
 * slides both tables away, the polish machine is dragged, and one experiment button is picked.
 * Update sends press, hold and release to OnTouchBegin, OnTouchMoved and OnTouchEnded, which pick
 * the stage by checking the element lists in a fixed order, so a stage's tool only responds once
 * every earlier list is empty. The fields selectedItem, offset, previousPosition and stop carry
 * one drag across those handlers. Each finished stage tweens the next tool into view, and
 * SendTableBack ends the polish stage.
 */
using DG.Tweening;
using QuaviNo;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LabCleaningScene : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake so other scripts can reach this controller; if several exist, the last one
    /// to wake is kept.
    /// </summary>
    public static LabCleaningScene instance;

    public SpriteRenderer dustBin;

    /// <summary>
    /// Each item is removed once it is dropped into the bin; an empty list moves input on to the
    /// wall stage.
    /// </summary>
    [Header("For Trash Elements")] public List<GameObject> arrayOfTrashElements = new List<GameObject>();

    [Header("For Wall Cleaning")] public GameObject ClothObject;
    /// <summary>
    /// These sprites fade while the cloth overlaps them and are removed when their alpha reaches
    /// zero.
    /// </summary>
    public List<SpriteRenderer> arrayOfWallDustElements = new List<SpriteRenderer>();

    [Header("For WaterSplent Cleaning")] public GameObject SpongObject;
    public List<SpriteRenderer> arrayOfWaterSplentElements = new List<SpriteRenderer>();

    [Header("For Floor Dirt Cleaning")] public GameObject broomObject;
    public List<SpriteRenderer> arrayOfFloorDirtElements = new List<SpriteRenderer>();

    /// <summary>
    /// The code indexes [0] and [1] directly, so at least two tables must be assigned: index 0
    /// slides right and index 1 slides left.
    /// </summary>
    [Header("For Touch On Table")] public GameObject[] arrayOfTables = new GameObject[2];
    /// <summary>
    /// Set by the first table touch, so the slide-away runs once and later touches fall through to
    /// the polish stage.
    /// </summary>
    private bool isTouchedToTables;

    /// <summary>
    /// Only SendTableBack sets this; until then the polish machine remains the draggable tool.
    /// </summary>
    [Header("For Rust Removel")] private bool isPolishDone;
    public GameObject polishMachine;
    /// <summary>
    /// Its stopTouch flag is cleared when the polish stage opens and set again in SendTableBack.
    /// </summary>
    public SelrinoMasking mudLayer;
    public GameObject sendTableBackButton;

    [Header("For Experiement Part")] public GameObject[] arrayOfExperimentButtons;

    [Space(10f)] public GameObject nextButton;

    public GameObject indicator;

    [Header("For Sounds")] public AudioClip dustingSound;
    public AudioClip spongSound;
    public AudioClip moppingSound;
    public AudioClip floorMachineSound;

    [Header("For Particle System")] public ParticleSystem hitPS;
    public ParticleSystem fireworkPS;

    private Camera myCamera;
    private Vector3 location;
    /// <summary>
    /// Object being dragged, or null; OnTouchMoved and OnTouchEnded do nothing while it is null.
    /// </summary>
    private GameObject selectedItem;
    /// <summary>
    /// True from a pick until release or the end of a completion tween; OnTouchBegin ignores
    /// presses while it is set.
    /// </summary>
    private bool stop;

    /// <summary>
    /// previousPosition is where a released tool snaps back to; offset keeps the grab point under
    /// the pointer.
    /// </summary>
    private Vector3 previousPosition, offset;
    private Vector3 curScreenPoint, curPosition;

    /// <summary>
    /// Seconds of held dragging of the polish machine; it is never reset, so a release and re-grab
    /// resumes the remaining time.
    /// </summary>
    private float timeRemainingToClean = 3f;

    /// <summary>
    /// Popups share indices with the experiment buttons, 0 to 2.
    /// </summary>
    [Header("For PopUp")] public GameObject[] arrayOfPopUps = new GameObject[3];

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        // Every screen-to-world conversion below uses this cached camera.
        myCamera = Camera.main;

        // Each trash item pulses forever: DOScale with one float sets every axis, so a scale of 1
        // tweens to 0.95 over 0.4 s and restarts. A pick pauses the pulse and a release restarts
        // it.
        for (int i = 0; i < arrayOfTrashElements.Count; i++)
            arrayOfTrashElements[i].transform.DOScale(arrayOfTrashElements[i].transform.localScale.x - 0.05f, .4f).SetLoops(-1);
    }

    private void Update()
    {
        // The else-if order matters because GetMouseButton is also true on the press and release
        // frames, so each frame runs only one handler.
        if (Input.GetMouseButtonDown(0))                      //  Touch Start event fires here
            OnTouchBegin();
        else if (Input.GetMouseButtonUp(0))                   //  Touch End event fires here
            OnTouchEnded();
        else if (Input.GetMouseButton(0))                     //  Touch Move event fires here
            OnTouchMoved();
    }

    private void OnTouchBegin()
    {
        location = myCamera.ScreenToWorldPoint(Input.mousePosition);
        // z is zeroed so the Bounds.Contains checks compare points in the sprite plane.
        location.z = 0;

        if (!stop)
        {
            // Trash stage: the first item in list order whose sprite bounds contain the point is
            // picked, and the break stops the scan.
            if (arrayOfTrashElements.Count != 0)
            {
                for (int i = 0; i < arrayOfTrashElements.Count; i++)
                {
                    if (arrayOfTrashElements[i].GetComponent<SpriteRenderer>().bounds.Contains(location))
                    {
                        SoundManager.instance.PlayEffect(SoundManager.instance.buttonClick);
                        selectedItem = arrayOfTrashElements[i];
                        selectedItem.transform.DOPause();
                        // Saved so the item snaps back here if it is released without reaching the
                        // bin.
                        previousPosition = selectedItem.transform.position;
                        stop = true;

                        SpriteRenderer[] arrayOfSprites = selectedItem.GetComponentsInChildren<SpriteRenderer>();

                        // Lifting the sorting order by 100 draws the dragged object above the
                        // scene; OnTouchEnded subtracts it again, while a bin drop sets a fixed 8
                        // instead.
                        foreach (SpriteRenderer temp in arrayOfSprites)
                            temp.sortingOrder = temp.sortingOrder + 100;

                        // With this offset the object keeps its grab point instead of jumping its
                        // pivot to the pointer.
                        offset = selectedItem.transform.position - myCamera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0));

                        indicator.SetActive(true);
                        indicator.transform.position = new Vector3(3.47f, -1.45f, 0);
                        indicator.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 130));

                        // Hint loops between the two positions every 0.5 s while the item is held.
                        indicator.transform.DOMove(new Vector3(3.47f, -1.16f, 0), .5f).SetLoops(-1);
                        break;
                    }
                }
            }
            else if (arrayOfWallDustElements.Count != 0)
            {
                // The cloth is hit-tested with its BoxCollider2D bounds, the same bounds
                // OnTouchMoved uses for the wiping overlap.
                if (ClothObject.GetComponent<BoxCollider2D>().bounds.Contains(location))
                {
                    SoundManager.instance.PlayEffect(SoundManager.instance.buttonClick);

                    selectedItem = ClothObject;
                    selectedItem.transform.DOPause();
                    previousPosition = selectedItem.transform.position;
                    stop = true;

                    SpriteRenderer[] arrayOfSprites = selectedItem.GetComponentsInChildren<SpriteRenderer>();

                    foreach (SpriteRenderer temp in arrayOfSprites)
                        temp.sortingOrder = temp.sortingOrder + 100;

                    offset = selectedItem.transform.position - myCamera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0));

                    indicator.SetActive(true);
                    indicator.transform.position = new Vector3(-2.29f, 1.13f, 0);
                    indicator.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 0));

                    indicator.transform.DOMove(new Vector3(3.56f, 1.13f, 0), .5f).SetLoops(-1);
                }
            }
            else if (arrayOfWaterSplentElements.Count != 0) 
            {
                // The sponge is hit-tested and overlapped using its sprite bounds, not a collider.
                if (SpongObject.GetComponent<SpriteRenderer>().bounds.Contains(location))
                {
                    SoundManager.instance.PlayEffect(SoundManager.instance.buttonClick);

                    selectedItem = SpongObject;
                    selectedItem.transform.DOPause();
                    previousPosition = selectedItem.transform.position;
                    stop = true;

                    SpriteRenderer[] arrayOfSprites = selectedItem.GetComponentsInChildren<SpriteRenderer>();

                    foreach (SpriteRenderer temp in arrayOfSprites)
                        temp.sortingOrder = temp.sortingOrder + 100;

                    offset = selectedItem.transform.position - myCamera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0));

                    indicator.SetActive(true);
                    indicator.transform.position = new Vector3(-2.23f, -0.82f, 0);
                    indicator.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 130));

                    // A single jump with power -1 arcs the hint below the straight path.
                    indicator.transform.DOJump(new Vector3(2.21f, -0.82f, 0), -1, 1, .5f).SetLoops(-1);
                }
            }
            else if (arrayOfFloorDirtElements.Count != 0)
            {
                // The broom is picked with its BoxCollider2D, but OnTouchMoved overlaps dirt with
                // its CircleCollider2D, so it needs both components.
                if (broomObject.GetComponent<BoxCollider2D>().bounds.Contains(location))
                {
                    SoundManager.instance.PlayEffect(SoundManager.instance.buttonClick);

                    selectedItem = broomObject;
                    selectedItem.transform.DOPause();
                    previousPosition = selectedItem.transform.position;
                    stop = true;

                    SpriteRenderer[] arrayOfSprites = selectedItem.GetComponentsInChildren<SpriteRenderer>();

                    foreach (SpriteRenderer temp in arrayOfSprites)
                        temp.sortingOrder = temp.sortingOrder + 100;

                    offset = selectedItem.transform.position - myCamera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0));

                    indicator.SetActive(true);
                    indicator.transform.position = new Vector3(-2.8f, -1.52f, 0);
                    indicator.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 130));

                    indicator.transform.DOMove(new Vector3(2.81f, -1.52f, 0), .5f).SetLoops(-1);
                }
            }
            else if (!isTouchedToTables)
            {
                for (int i = 0; i < arrayOfTables.Length; i++)
                {
                    if (arrayOfTables[i].GetComponent<SpriteRenderer>().bounds.Contains(location))
                    {
                        SoundManager.instance.PlayEffect(SoundManager.instance.buttonClick);

                        isTouchedToTables = true;

                        indicator.SetActive(false);
                        indicator.transform.DOPause();

                        arrayOfTables[0].transform.DOMoveX(8, 1);
                        // The polish machine enters and the mud layer accepts touch only after the
                        // second table's slide finishes.
                        arrayOfTables[1].transform.DOMoveX(-8, 1).OnComplete(() => 
                        {
                            polishMachine.transform.DOMoveX(2.34f, 1);
                            mudLayer.stopTouch = false;

                            indicator.SetActive(true);
                            indicator.transform.position = new Vector3(-2.8f, -1.52f, 0);
                            indicator.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 130));

                            indicator.transform.DOMove(new Vector3(2.81f, -1.52f, 0), .5f).SetLoops(-1);
                        });
                        // The break keeps a touch over both tables from starting the slide twice.
                        break;
                    }
                }
            }
            else if (!isPolishDone)
            {
                // Polish stage: the machine is dragged like the other tools and returns to
                // previousPosition on release.
                if (polishMachine.GetComponent<SpriteRenderer>().bounds.Contains(location))
                {
                    SoundManager.instance.PlayEffect(SoundManager.instance.buttonClick);

                    selectedItem = polishMachine;
                    selectedItem.transform.DOPause();
                    previousPosition = selectedItem.transform.position;
                    stop = true;

                    indicator.SetActive(false);
                    indicator.transform.DOPause();

                    SpriteRenderer[] arrayOfSprites = selectedItem.GetComponentsInChildren<SpriteRenderer>();

                    foreach (SpriteRenderer temp in arrayOfSprites)
                        temp.sortingOrder = temp.sortingOrder + 100;

                    offset = selectedItem.transform.position - myCamera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0));

                    indicator.SetActive(true);
                    indicator.transform.position = new Vector3(-2.8f, -1.52f, 0);
                    indicator.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 130));

                    indicator.transform.DOMove(new Vector3(2.81f, -1.52f, 0), .5f).SetLoops(-1);
                }
            }
            else if (arrayOfExperimentButtons.Length != 0)
            {
                for (int i = 0; i < arrayOfExperimentButtons.Length; i++)
                {
                    if (arrayOfExperimentButtons[i].activeSelf)
                    {
                        if (arrayOfExperimentButtons[i].GetComponent<SpriteRenderer>().bounds.Contains(location))
                        {
                            SoundManager.instance.PlayEffect(SoundManager.instance.buttonClick);

                            // The outer loop does not break, but once every button is hidden the
                            // later iterations fail the activeSelf check, so only one popup opens
                            // per touch.
                            for (int j = 0; j < arrayOfExperimentButtons.Length; j++)
                                arrayOfExperimentButtons[j].SetActive(false);

                            nextButton.SetActive(false);

                            // Any index above 2 hides the buttons without opening a popup.
                            switch(i)
                            {
                                case 0:
                                    arrayOfPopUps[0].SetActive(true);
                                    break;
                                case 1:
                                    arrayOfPopUps[1].SetActive(true);
                                    break;
                                case 2:
                                    arrayOfPopUps[2].SetActive(true);
                                    break;
                            }
                        }
                    }
                }   
            }
        }
    }

    private void OnTouchMoved()
    {
        // The dragged object follows the pointer plus offset, and the stage is picked in the same
        // list order as in OnTouchBegin.
        if (selectedItem != null)
        {
            Vector3 curScreenPoint = new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0);
            Vector3 newPosition = myCamera.ScreenToWorldPoint(curScreenPoint) + offset;

            selectedItem.transform.position = newPosition;

            if (arrayOfTrashElements.Count != 0)
            {
                // The drop counts when the item's pivot position lies inside the bin sprite's
                // bounds; overlapping edges alone do not count.
                if (dustBin.GetComponent<SpriteRenderer>().bounds.Contains(selectedItem.transform.position))
                {
                    hitPS.transform.position = selectedItem.transform.position;
                    hitPS.Play();
                    SoundManager.instance.PlayEffect(SoundManager.instance.hitPSEffect);

                    indicator.SetActive(false);
                    indicator.transform.DOPause();

                    SpriteRenderer[] arrayOfSprites = selectedItem.GetComponentsInChildren<SpriteRenderer>();

                    // A fixed order of 8 replaces the lifted order, and parenting to the bin makes
                    // the jump target below local to the bin.
                    foreach (SpriteRenderer temp in arrayOfSprites)
                        temp.sortingOrder = 8;

                    selectedItem.transform.parent = dustBin.transform;

                    GameObject tempInstance = selectedItem;

                    // Clearing selectedItem stops OnTouchEnded from snapping the item back, while
                    // stop stays true until the jump completes so no new item can be picked
                    // meanwhile.
                    selectedItem = null;

                    arrayOfTrashElements.Remove(tempInstance);

                    // The bin's first child, which must exist, rises 0.2 in local y, then returns
                    // to local y 0.551 after a 1 s delay.
                    dustBin.transform.GetChild(0).DOLocalMoveY(dustBin.transform.GetChild(0).localPosition.y + 0.2f, 0.2f).OnComplete(() =>
                    {
                        dustBin.transform.GetChild(0).DOLocalMoveY(0.551f, .2f).SetDelay(1);
                    });

                    // Shrinking, a full spin and a jump into the bin all run together over 1 s.
                    tempInstance.transform.DOScale(0, 1);
                    tempInstance.transform.DORotate(new Vector3(0, 0, 360), 1, RotateMode.FastBeyond360);
                    tempInstance.transform.DOLocalJump(new Vector3(-0.217f, 0.33f, 0), 1, 1, 1).OnComplete(() => 
                    {
                        stop = false;

                        SoundManager.instance.PlayEffect(SoundManager.instance.arrayOfCheerUps[Random.Range(0, SoundManager.instance.arrayOfCheerUps.Length)]);
                        
                        // After the last item, the bin slides off to x 10, and when that finishes
                        // the cloth slides in, which opens the wall stage.
                        if (arrayOfTrashElements.Count == 0)
                        {
                            dustBin.transform.DOMoveX(10, 1).OnComplete(() =>
                            {
                                fireworkPS.transform.position = Vector3.zero;
                                fireworkPS.Play();
                                SoundManager.instance.PlayEffect(SoundManager.instance.hitPSEffect);

                                ClothObject.transform.DOMoveX(-2.51f, 1);
                            });
                        }
                    });
                }
            }
            else if (arrayOfWallDustElements.Count != 0)
            {
                // Records whether the tool touched any element this frame; if none did, the
                // looping sound is stopped below.
                bool temp = false;

                for (int i = 0; i < arrayOfWallDustElements.Count; i++)
                {
                    SpriteRenderer element = arrayOfWallDustElements[i];

                    if (element.bounds.Intersects(selectedItem.GetComponent<BoxCollider2D>().bounds))
                    {
                        temp = true;

                        float alpha = element.color.a;

                        // Each frame of overlap removes 0.02 alpha, so a fully opaque patch needs
                        // 50 frames. The colour is reset to white, so any tint is lost.
                        alpha -= 0.02f;

                        element.color = new Color(1, 1, 1, alpha);

                        if (!SoundManager.instance.loopSource.isPlaying)
                            SoundManager.instance.PlayLoop(dustingSound);

                        if (alpha <= 0)
                        {
                            // Removing inside the forward loop shifts the next element into index
                            // i, which i++ then skips; that element fades on a later frame.
                            arrayOfWallDustElements.Remove(element);

                            if (arrayOfWallDustElements.Count == 0)
                            {
                                SoundManager.instance.StopLoop();

                                indicator.SetActive(false);
                                indicator.transform.DOPause();

                                // The cloth is cleared from selectedItem so release won't snap it
                                // back, then it jumps to x -10.3 and the sponge slides in.
                                GameObject tempInstance = selectedItem;
                                selectedItem = null;

                                stop = false;

                                SoundManager.instance.PlayEffect(SoundManager.instance.arrayOfCheerUps[Random.Range(0, SoundManager.instance.arrayOfCheerUps.Length)]);
                                tempInstance.transform.DOJump(new Vector3(-10.3f, -0.1464295f, 0), 1, 1, 1).OnComplete(() => 
                                {
                                    fireworkPS.transform.position = Vector3.zero;
                                    fireworkPS.Play();
                                    SoundManager.instance.PlayEffect(SoundManager.instance.hitPSEffect);

                                    stop = false;

                                    tempInstance = null;

                                    SpongObject.transform.DOMoveX(2.29f, 1);
                                });
                            }
                        }
                    }
                }

                if (!temp)
                    SoundManager.instance.StopLoop();
            }
            else if (arrayOfWaterSplentElements.Count != 0)
            {
                // Same fade pattern as the wall stage, using the sponge's sprite bounds.
                bool temp = false;

                for (int i = 0; i < arrayOfWaterSplentElements.Count; i++)
                {
                    SpriteRenderer element = arrayOfWaterSplentElements[i];

                    if (element.bounds.Intersects(selectedItem.GetComponent<SpriteRenderer>().bounds))
                    {
                        temp = true;

                        float alpha = element.color.a;

                        alpha -= 0.02f;

                        element.color = new Color(1, 1, 1, alpha);

                        if (!SoundManager.instance.loopSource.isPlaying)
                            SoundManager.instance.PlayLoop(spongSound);

                        if (alpha <= 0)
                        {
                            arrayOfWaterSplentElements.Remove(element);

                            if (arrayOfWaterSplentElements.Count == 0)
                            {
                                SoundManager.instance.StopLoop();

                                indicator.SetActive(false);
                                indicator.transform.DOPause();

                                GameObject tempInstance = selectedItem;
                                selectedItem = null;

                                stop = false;

                                SoundManager.instance.PlayEffect(SoundManager.instance.arrayOfCheerUps[Random.Range(0, SoundManager.instance.arrayOfCheerUps.Length)]);

                                tempInstance.transform.DOJump(new Vector3(-10.3f, -0.1464295f, 0), 1, 1, 1).OnComplete(() =>
                                {
                                    fireworkPS.transform.position = Vector3.zero;
                                    fireworkPS.Play();
                                    SoundManager.instance.PlayEffect(SoundManager.instance.hitPSEffect);

                                    stop = false;
                                    tempInstance = null;

                                    // The broom slides in, opening the floor stage.
                                    broomObject.transform.DOMoveX(-2.85f, 1);
                                });
                            }
                        }
                    }
                }

                if (!temp)
                    SoundManager.instance.StopLoop();
            }
            else if (arrayOfFloorDirtElements.Count != 0)
            {
                bool temp = false;

                for (int i = 0; i < arrayOfFloorDirtElements.Count; i++)
                {
                    SpriteRenderer element = arrayOfFloorDirtElements[i];

                    // Overlap uses the broom's CircleCollider2D, unlike the box used to pick it
                    // up.
                    if (element.bounds.Intersects(selectedItem.GetComponent<CircleCollider2D>().bounds))
                    {
                        temp = true;

                        float alpha = element.color.a;

                        // Floor dirt fades at 0.01 per frame, so an opaque patch needs 100 frames
                        // of overlap.
                        alpha -= 0.01f;

                        element.color = new Color(1, 1, 1, alpha);

                        if (!SoundManager.instance.loopSource.isPlaying)
                            SoundManager.instance.PlayLoop(moppingSound);

                        if (alpha <= 0)
                        {
                            arrayOfFloorDirtElements.Remove(element);

                            if (arrayOfFloorDirtElements.Count == 0)
                            {
                                SoundManager.instance.StopLoop();

                                indicator.SetActive(false);
                                indicator.transform.DOPause();

                                GameObject tempInstance = selectedItem;
                                selectedItem = null;

                                stop = false;

                                SoundManager.instance.PlayEffect(SoundManager.instance.arrayOfCheerUps[Random.Range(0, SoundManager.instance.arrayOfCheerUps.Length)]);

                                tempInstance.transform.DOJump(new Vector3(-10.3f, -0.1464295f, 0), 1, 1, 1).OnComplete(() =>
                                {
                                    fireworkPS.transform.position = Vector3.zero;
                                    fireworkPS.Play();
                                    SoundManager.instance.PlayEffect(SoundManager.instance.hitPSEffect);

                                    stop = false;

                                    tempInstance = null;

                                    // After the floor is clean, the hint points across the tables
                                    // to prompt the touch that slides them away.
                                    indicator.SetActive(true);
                                    indicator.transform.position = new Vector3(-2.03f, -0.56f, 0);
                                    indicator.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 0));

                                    indicator.transform.DOMove(new Vector3(2.74f, -0.56f, 0), .5f).SetLoops(-1);
                                });
                            }
                        }
                    }
                }
                                
                if (!temp)
                    SoundManager.instance.StopLoop();
            }
            else if(!isPolishDone) 
            {
                // Polishing has no overlap test; every frame the machine is held and moved counts
                // toward the timer.
                if (!SoundManager.instance.loopSource.isPlaying)
                    SoundManager.instance.PlayLoop(floorMachineSound);

                // At about 60 frames per second, the 3 s budget lasts roughly 180 held frames.
                // After that the hint hides and the send-back button is shown again on every held
                // frame.
                if (timeRemainingToClean <= 0)
                {
                    indicator.SetActive(false);
                    indicator.transform.DOPause();

                    sendTableBackButton.SetActive(true);
                }
                else
                    timeRemainingToClean -= Time.deltaTime;
            }
        }
    }

    /// <summary>
    /// Release cancels a drag in progress: the tool returns to its saved position and its sorting
    /// order drops by the 100 added at pick.
    /// </summary>
    private void OnTouchEnded()                    
    {
        if (selectedItem != null)
        {
            SoundManager.instance.StopLoop();

            // Restarts the tweens on the object's transform, such as the pulse a trash item had
            // paused at pick.
            selectedItem.transform.DORestart();

            indicator.SetActive(false);
            // Kills the hint's looping tweens; each stage creates a new one when it needs the
            // hint.
            indicator.transform.DOKill();

            SpriteRenderer[] arrayOfSprites = selectedItem.GetComponentsInChildren<SpriteRenderer>();

            foreach (SpriteRenderer temp in arrayOfSprites)
                temp.sortingOrder = temp.sortingOrder - 100;

            selectedItem.transform.position = previousPosition;
            selectedItem = null;

            stop = false;
        }
    }

    /// <summary>
    /// Ends the polish stage. It drops any current drag without restoring the machine's position or
    /// sorting order; the machine then slides to x 8, and only after that the experiment buttons
    /// appear and the tables return.
    /// </summary>
    public void SendTableBack()
    {
        if (selectedItem != null)
        {
            selectedItem = null;

            stop = false;
        }

        sendTableBackButton.SetActive(false);

        SoundManager.instance.StopLoop();

        fireworkPS.transform.position = Vector3.zero;
        fireworkPS.Play();
        SoundManager.instance.PlayEffect(SoundManager.instance.hitPSEffect);

        isPolishDone = true;
        // The mud layer's image alpha is set to zero and it stops taking touch.
        mudLayer.WholeImageAlphaZero();

        mudLayer.stopTouch = true;
        polishMachine.transform.DOMoveX(8, 1).OnComplete(() =>
        {
            for (int i = 0; i < arrayOfExperimentButtons.Length; i++)
                arrayOfExperimentButtons[i].SetActive(true);

            arrayOfTables[0].transform.DOMoveX(2.24f, 1);
            arrayOfTables[1].transform.DOMoveX(-2.25f, 1).OnComplete(() => 
            {
                // stop is cleared again once the second table is back, so the experiment buttons
                // can be touched.
                stop = false;
            });
        });
    }

    /// <summary>
    /// Re-shows every experiment button and the next button, and sets entry 3 of
    /// SchoolSelection.arrayOfScenePlayed.
    /// </summary>
    public void ShowExperimentButtons()
    {
        for (int i = 0, arrayOfElements = arrayOfExperimentButtons.Length; i < arrayOfElements; i++)
            arrayOfExperimentButtons[i].SetActive(true);

        nextButton.SetActive(true);
        SchoolSelection.arrayOfScenePlayed[3] = true;
    }

    /// <summary>
    /// Each opener hides its own popup and loads the experiment scene additively, so this scene
    /// stays loaded underneath.
    /// </summary>
    public void OpenExperiementNo1()
    {
        arrayOfPopUps[0].SetActive(false);
        SceneManager.LoadSceneAsync("3.2.1.AcidBaseReactionScene", LoadSceneMode.Additive);
    }
    
    public void OpenExperiementNo2()
    {
        arrayOfPopUps[1].SetActive(false);
        SceneManager.LoadSceneAsync("3.2.2.ColorSnowScene", LoadSceneMode.Additive);
    }

    public void OpenExperiementNo3()
    {
        arrayOfPopUps[2].SetActive(false);
        SceneManager.LoadSceneAsync("3.2.3.LaughingGasScene", LoadSceneMode.Additive);
    }
}

/*
 * Runs a two-stage touch mini game as one state machine driven from Update. While part1 is false,
 * a tap on the dig spot brings in a cart. The trowel then carries each mud piece from arrayOfMuds
 * into the dig spot, a further trowel drag levels it, and the grass is dragged on; that last step
 * pans the camera and sets part1. With part1 true, taps open the net popup and knock off the
 * broken net, the glue bottle is dragged over every white dot, and the new net is dragged onto the
 * red ring. Boolean flags mark finished steps, stop blocks new input while an item is held or a
 * tween chain runs, and DOTween callbacks advance the flags and move the looping hint indicator to
 * the next target.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The touch handlers test the step flags in a fixed order, so each touch acts only on the first
/// unfinished step of the active part.
/// </summary>
public class PlayGroundMiniGames : MonoBehaviour
{    
    [Header(" === For Part 1 === ")]
    public bool part1;
    /// <summary>
    /// Its child named "tyre" spins while the cart slides in to x 2.63, and the cart later leaves
    /// to x 10.
    /// </summary>
    public Transform cartObject;
    public GameObject TrowelTool;
    /// <summary>
    /// Tap target that starts the ground steps and drop zone for mud, leveling and grass; each
    /// delivered mud piece shows the child of the same name, and leveling fades its children in or
    /// out by the first letter of their names.
    /// </summary>
    public SpriteRenderer digPlace;
    bool isCartCome;
    bool isMudPuttingDone;
    /// <summary>
    /// Mud piece currently riding on the trowel; null while the trowel carries nothing, which
    /// decides whether a trowel drag picks mud up or drops it.
    /// </summary>
    SpriteRenderer currentProcessingMud;
    /// <summary>
    /// Mud pieces not yet delivered; each delivery removes one, and an empty list ends the mud
    /// step.
    /// </summary>
    public List<SpriteRenderer> arrayOfMuds = new List<SpriteRenderer>();
    bool isTappingMudDone;
    bool isGrassPlaced;
    public GameObject glassObject;

    [Header(" === For Part 2 === "), Space(10)]
    public BoxCollider2D netArea;
    public GameObject netRepairingPopup;
    private bool isNetClicked;
    bool isNetUnplugged;
    public GameObject BrokenNet;
    bool isGlueDone;
    public GameObject glueBottle;
    /// <summary>
    /// Dots still to be covered by the glue bottle; the glue step ends when this list becomes
    /// empty.
    /// </summary>
    public List<BoxCollider2D> arrayOfWhiteDots = new List<BoxCollider2D>();
    /// <summary>
    /// Receives each dot as it leaves the pending list above.
    /// </summary>
    List<BoxCollider2D> arrayOfWhiteDotsTemp = new List<BoxCollider2D>();
    bool isNewNetPlaced;
    public GameObject newNetObject;
    public SpriteRenderer redNetRing;
    [Space(10)]
    public SpriteRenderer netFrame;
    public Sprite fixedFrame;
    [Space(10)]
    public GameObject nextButton;
    /// <summary>
    /// Hint pointer; each step places it, sets its angle and starts an endless 0.5 second move
    /// toward the next target.
    /// </summary>
    public GameObject indicator;
    [Header("For Sounds")]
    public AudioClip mudPuttingSound;
    public AudioClip mudLevelingSound;
    [Header("For Particle System")]
    public ParticleSystem hitPS;
    public ParticleSystem fireworkPS;
    public ParticleSystem mudPS;

    // for codes
    Camera myCamera;
    Vector3 location;
    GameObject selectedItem;
    /// <summary>
    /// True while an item is held or a step's tween chain runs; OnTouchBegin ignores every tap
    /// until it is false again.
    /// </summary>
    bool stop;
    /// <summary>
    /// Where a held item snaps back to when it is released before reaching its target.
    /// </summary>
    Vector3 previousPosition;
    /// <summary>
    /// Item position minus the touch point at pickup, so the item keeps its distance from the
    /// finger instead of jumping to center under it.
    /// </summary>
    private Vector3 offset;
    private Vector3 curScreenPoint;
    private Vector3 curPosition;

    /// <summary>
    /// Caches the main camera for the screen-to-world conversions used by every touch handler.
    /// </summary>
    void Start()
    {
        myCamera = Camera.main;
        indicator.SetActive(true);
        indicator.transform.position = new Vector3(-1.919f, -1.411f, 0);
        indicator.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 130));
        // The first hint moves from y -1.411 up to -1.039 in 0.5 seconds and restarts, endlessly,
        // at the dig spot that the first tap needs.
        indicator.transform.DOMove(new Vector3(-1.919f, -1.039f, 0), 0.5f).SetLoops(-1);
    }

    void Update()
    {
        // Button down is checked first, so the frame a touch starts calls only OnTouchBegin, and
        // OnTouchMoved begins on the next held frame.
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

    /// <summary>
    /// Picks the first unfinished step of the active part and acts only when the touch lands on
    /// that step's object: tap steps start animations, while drag steps select the item, raise its
    /// sprites by 100 sorting orders so it draws on top, and record its start position and offset
    /// for OnTouchMoved and OnTouchEnded.
    /// </summary>
    void OnTouchBegin()
    {
        location = myCamera.ScreenToWorldPoint(Input.mousePosition);
        // ScreenToWorldPoint with depth 0 returns a point at the camera's depth; zeroing z lets
        // the bounds checks below compare in the sprites' plane.
        location.z = 0;

        if (!stop)
        {
            if (part1)
            {
                if (!isNetClicked)
                {
                    if (netArea.bounds.Contains(location))
                    {
                        // stop is not raised here, so the next tap is handled even while the popup
                        // is still scaling in.
                        isNetClicked = true;
                        indicator.SetActive(false);
                        indicator.transform.DOPause();
                        hitPS.transform.position = location;
                        hitPS.Play();
                        SoundManager.instance.PlayEffect(SoundManager.instance.hitPSEffect);
                        // The popup grows to 0.85 scale over one second, and only then does the
                        // hint point at the broken net.
                        netRepairingPopup.transform.DOScale(0.85f, 1).OnComplete(() => 
                        {
                            indicator.SetActive(true);
                            indicator.transform.position = new Vector3(-10.11f, -0.95f, 0);
                            indicator.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 130));
                            indicator.transform.DOMove(new Vector3(-10.11f, -0.49f, 0), 0.5f).SetLoops(-1);
                        });
                    }
                }
                else if (!isNetUnplugged)
                {
                    if (BrokenNet.GetComponent<SpriteRenderer>().bounds.Contains(location))
                    {
                        isNetUnplugged = true;
                        indicator.SetActive(false);
                        indicator.transform.DOPause();
                        hitPS.transform.position = location;
                        hitPS.Play();
                        SoundManager.instance.PlayEffect(SoundManager.instance.hitPSEffect);
                        // The broken net jumps out to local (-12.17, 1.16) while the glue bottle
                        // jumps in to (-2.96, -0.94); each makes one jump of height 1 over one
                        // second.
                        BrokenNet.transform.DOLocalJump(new Vector3(-12.17f,1.16f,0), 1, 1, 1);
                        glueBottle.transform.DOLocalJump(new Vector3(-2.96f, -0.94f, 0), 1, 1, 1).OnComplete(() =>
                        {
                            indicator.SetActive(true);
                            indicator.transform.position = new Vector3(-10.33f, -0.04f, 0);
                            indicator.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 0));
                            indicator.transform.DOMove(new Vector3(-7.83f, -0.04f, 0), 0.5f).SetLoops(-1);
                        });
                    }
                }
                else if(!isGlueDone)
                {
                    if (glueBottle.GetComponent<SpriteRenderer>().bounds.Contains(location))
                    {
                        SoundManager.instance.PlayEffect(SoundManager.instance.buttonClick);
                        selectedItem = glueBottle;
                        // Pauses tweens on the held item so an idle loop does not fight the drag;
                        // OnTouchEnded restarts them.
                        selectedItem.transform.DOPause();
                        previousPosition = selectedItem.transform.position;
                        stop = true;
                        indicator.SetActive(false);
                        indicator.transform.DOPause();
                        SpriteRenderer[] list = selectedItem.GetComponentsInChildren<SpriteRenderer>();
                        foreach (var child in list)
                            child.sortingOrder += 100;
                        offset = selectedItem.transform.position - myCamera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0));

                        // The hint stays visible during the glue drag, sweeping from x -10.33 to
                        // -7.83 at y -0.04.
                        indicator.SetActive(true);
                        indicator.transform.position = new Vector3(-10.33f, -0.04f, 0);
                        indicator.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 0));
                        indicator.transform.DOMove(new Vector3(-7.83f, -0.04f, 0), 0.5f).SetLoops(-1);
                    }
                }
                else if (!isNewNetPlaced)
                {
                    if (newNetObject.GetComponent<SpriteRenderer>().bounds.Contains(location))
                    {
                        SoundManager.instance.PlayEffect(SoundManager.instance.buttonClick);
                        selectedItem = newNetObject;
                        selectedItem.transform.DOPause();
                        previousPosition = selectedItem.transform.position;
                        stop = true;
                        SpriteRenderer[] list = selectedItem.GetComponentsInChildren<SpriteRenderer>();
                        foreach (var child in list)
                            child.sortingOrder += 100;
                        offset = selectedItem.transform.position - myCamera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0));
                        // The net drag shows the same sweeping hint as the glue step.
                        indicator.SetActive(true);
                        indicator.transform.position = new Vector3(-10.33f, -0.04f, 0);
                        indicator.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 0));
                        indicator.transform.DOMove(new Vector3(-7.83f, -0.04f, 0), 0.5f).SetLoops(-1);
                    }
                }
            }
            else
            {
                if (!isCartCome)
                {
                    if (digPlace.bounds.Contains(location))
                    {
                        SoundManager.instance.PlayEffect(SoundManager.instance.buttonClick);
                        // The cart step is marked done at once, but stop stays true until the cart
                        // has arrived.
                        isCartCome = true;
                        stop = true;
                        indicator.SetActive(false);
                        indicator.transform.DOPause();
                        // The tyre makes one full turn around world Z during the one second slide
                        // to x 2.63.
                        cartObject.Find("tyre").DORotate(new Vector3(0, 0, 360), 1, RotateMode.WorldAxisAdd);
                        cartObject.DOMoveX(2.63f, 1).OnComplete(()=> 
                        {
                            stop = false;
                            // An endless pulse to 0.9 scale marks the trowel as the next thing to
                            // pick up.
                            TrowelTool.transform.DOScale(0.9f, 0.5f).SetLoops(-1);
                            indicator.SetActive(true);
                            indicator.transform.position = new Vector3(3.08f, 0.47f, 0);
                            indicator.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 130));
                            indicator.transform.DOMove(new Vector3(3.08f, 0.69f, 0), 0.5f).SetLoops(-1);
                        });
                    }
                }
                else if (!isMudPuttingDone)
                {
                    if (TrowelTool.GetComponent<SpriteRenderer>().bounds.Contains(location))
                    {
                        SoundManager.instance.PlayEffect(SoundManager.instance.buttonClick);
                        indicator.SetActive(false);
                        indicator.transform.DOPause();
                        selectedItem = TrowelTool;
                        selectedItem.transform.DOPause();
                        previousPosition = selectedItem.transform.position;
                        stop = true;
                        SpriteRenderer[] list = selectedItem.GetComponentsInChildren<SpriteRenderer>();
                        foreach (var child in list)
                            child.sortingOrder += 100;
                        offset = selectedItem.transform.position - myCamera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0));

                        // A mud piece stays parented to the trowel after a failed drop, so a later
                        // pickup can already carry mud; then the hint points at the dig spot
                        // instead of toward (2.44, 0.41).
                        if (currentProcessingMud == null)
                        {
                            indicator.SetActive(true);
                            indicator.transform.position = new Vector3(2.44f, 0.41f, 0);
                            indicator.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 129.72f));
                            indicator.transform.DOMove(new Vector3(2.44f, 0.85f, 0), 0.5f).SetLoops(-1);
                        }
                        else
                        {
                            indicator.SetActive(true);
                            indicator.transform.position = new Vector3(-1.919f, -1.411f, 0);
                            indicator.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 130));
                            indicator.transform.DOMove(new Vector3(-1.919f, -1.039f, 0), 0.5f).SetLoops(-1);
                        }
                    }
                }
                else if (!isTappingMudDone)
                {
                    // The leveling step repeats the trowel pickup but leaves the hint where the
                    // mud step put it.
                    if (TrowelTool.GetComponent<SpriteRenderer>().bounds.Contains(location))
                    {
                        SoundManager.instance.PlayEffect(SoundManager.instance.buttonClick);
                        selectedItem = TrowelTool;
                        selectedItem.transform.DOPause();
                        previousPosition = selectedItem.transform.position;
                        stop = true;
                        SpriteRenderer[] list = selectedItem.GetComponentsInChildren<SpriteRenderer>();
                        foreach (var child in list)
                            child.sortingOrder += 100;
                        offset = selectedItem.transform.position - myCamera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0));
                    }
                }
                else if (!isGrassPlaced)
                {
                    // Picking up the grass moves the hint to the dig spot, where it must be
                    // dropped.
                    if (glassObject.GetComponent<SpriteRenderer>().bounds.Contains(location))
                    {
                        SoundManager.instance.PlayEffect(SoundManager.instance.buttonClick);
                        selectedItem = glassObject;
                        selectedItem.transform.DOPause();
                        previousPosition = selectedItem.transform.position;
                        stop = true;
                        indicator.SetActive(false);
                        indicator.transform.DOPause();
                        SpriteRenderer[] list = selectedItem.GetComponentsInChildren<SpriteRenderer>();
                        foreach (var child in list)
                            child.sortingOrder += 100;
                        offset = selectedItem.transform.position - myCamera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0));
                        indicator.SetActive(true);
                        indicator.transform.position = new Vector3(-1.919f, -1.411f, 0);
                        indicator.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 130));
                        indicator.transform.DOMove(new Vector3(-1.919f, -1.039f, 0), 0.5f).SetLoops(-1);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Moves the held item with the finger, then checks the first unfinished step for overlap with
    /// its target. A hit clears selectedItem before animating, so OnTouchEnded no longer snaps the
    /// item back or lowers its sorting order, and stop stays set until the tween chain clears it.
    /// </summary>
    void OnTouchMoved()
    {
        if (selectedItem != null)
        {
            #region moving objects
            curScreenPoint = new Vector3(Input.mousePosition.x, Input.mousePosition.y,0);
            // Adding the pickup offset keeps the item under the finger at the same relative spot.
            curPosition = myCamera.ScreenToWorldPoint(curScreenPoint) + offset;
            selectedItem.transform.position = curPosition;
            #endregion
            if (part1)
            {
                if (!isGlueDone)
                {
                    for (int i = 0; i < arrayOfWhiteDots.Count; i++)
                    {
                        BoxCollider2D tempDot = arrayOfWhiteDots[i];
                        // Only bounding boxes are compared, so the polygon collider counts as its
                        // axis-aligned box.
                        if (tempDot.bounds.Intersects(selectedItem.GetComponent<PolygonCollider2D>().bounds))
                        {
                            SoundManager.instance.PlayEffect(SoundManager.instance.arrayOfCheerUps[Random.Range(0, SoundManager.instance.arrayOfCheerUps.Length)]);
                            // The dot leaves the pending list at once so it cannot be counted
                            // twice, and it fades to white.
                            arrayOfWhiteDots.Remove(tempDot);
                            arrayOfWhiteDotsTemp.Add(tempDot);
                            tempDot.GetComponent<SpriteRenderer>().DOColor(Color.white, 0.5f);
                            // Covering the last dot ends the step: the bottle flies to local x
                            // -10, and only after that are isGlueDone set and the new net slid to
                            // local x -4.98.
                            if(arrayOfWhiteDots.Count == 0)
                            {
                                GameObject tempObj = selectedItem;
                                selectedItem = null;
                                stop = true;
                                hitPS.transform.position = tempObj.transform.position;
                                hitPS.Play();
                                SoundManager.instance.PlayEffect(SoundManager.instance.hitPSEffect);
                                indicator.SetActive(false);
                                indicator.transform.DOPause();
                                tempObj.transform.DOLocalMoveX(-10f, 1).OnComplete(() => 
                                {
                                    stop = false;
                                    isGlueDone = true;
                                    newNetObject.transform.DOLocalMoveX(-4.98f, 1);
                                });
                            }
                            // Removing an element shifts later indices, so the loop stops after
                            // one dot; at most one dot is taken per frame.
                            break;
                        }
                    }
                }
                else if(!isNewNetPlaced)
                {
                    // The new net counts as placed as soon as its sprite box touches the red
                    // ring's box.
                    if (redNetRing.bounds.Intersects(selectedItem.GetComponent<SpriteRenderer>().bounds))
                    {
                        SoundManager.instance.PlayEffect(SoundManager.instance.arrayOfCheerUps[Random.Range(0, SoundManager.instance.arrayOfCheerUps.Length)]);
                        GameObject tempObj = selectedItem;
                        selectedItem = null;
                        stop = true;
                        indicator.SetActive(false);
                        indicator.transform.DOPause();
                        fireworkPS.transform.position = tempObj.transform.position;
                        fireworkPS.Play();
                        SoundManager.instance.PlayEffect(SoundManager.instance.hitPSEffect);
                        // stop stays true from here on, so OnTouchBegin ignores later taps while
                        // the net settles, the popup shrinks to 0, the frame sprite is swapped and
                        // the next button appears.
                        tempObj.transform.DOLocalMove(new Vector3(-1.333f, 1.156f, 0), 1).OnComplete(() =>
                        {
                            netRepairingPopup.transform.DOScale(0, 1);
                            netFrame.sprite = fixedFrame;
                            nextButton.SetActive(true);
                        });
                    }
                }
            }
            else
            {
                if (!isMudPuttingDone)
                {
                    if (currentProcessingMud == null)
                    {
                        // Mud is picked up only when the held item has the trowel's name.
                        if (selectedItem.name == TrowelTool.name)
                        {
                            for (int i = 0; i < arrayOfMuds.Count; i++)
                            {
                                if (selectedItem.GetComponent<PolygonCollider2D>().bounds.Intersects(arrayOfMuds[i].bounds))
                                {
                                    indicator.SetActive(false);
                                    indicator.transform.DOPause();
                                    arrayOfMuds[i].transform.DOPause();
                                    // The mud is parented to the trowel's first child with zero
                                    // local position and rotation, so it moves with the trowel;
                                    // its sorting order is set one above the trowel, which already
                                    // carries the +100 pickup lift.
                                    arrayOfMuds[i].transform.parent = selectedItem.transform.GetChild(0);
                                    arrayOfMuds[i].transform.localPosition = Vector3.zero;
                                    arrayOfMuds[i].transform.localRotation = Quaternion.identity;
                                    arrayOfMuds[i].GetComponent<SpriteRenderer>().sortingOrder = selectedItem.GetComponent<SpriteRenderer>().sortingOrder + 1;
                                    currentProcessingMud = arrayOfMuds[i];
                                    hitPS.transform.position = arrayOfMuds[i].transform.position;
                                    hitPS.Play();
                                    SoundManager.instance.PlayEffect(SoundManager.instance.hitPSEffect);
                                    indicator.SetActive(true);
                                    indicator.transform.position = new Vector3(-1.919f, -1.411f, 0);
                                    indicator.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 130));
                                    indicator.transform.DOMove(new Vector3(-1.919f, -1.039f, 0), 0.5f).SetLoops(-1);
                                    // Returning after the first overlapping mud means only one
                                    // piece is carried at a time.
                                    return;
                                }
                            }
                        }
                    }
                    else
                    {
                        // A drop needs the trowel's polygon box to touch the dig spot.
                        if (selectedItem.GetComponent<PolygonCollider2D>().bounds.Intersects(digPlace.bounds))
                        {
                            indicator.SetActive(false);
                            indicator.transform.DOPause();
                            SoundManager.instance.PlayEffect(SoundManager.instance.arrayOfCheerUps[Random.Range(0, SoundManager.instance.arrayOfCheerUps.Length)]);
                            GameObject tempObj = selectedItem;
                            selectedItem = null;
                            // The mud leaves the pending list before the animation, so the count
                            // checked at the end of the chain already excludes it.
                            arrayOfMuds.Remove(currentProcessingMud);
                            currentProcessingMud = null;
                            // The trowel first moves to local (-3.882, -0.528) over one second,
                            // then tips to 30 degrees while moving to (-4.111, 0.156).
                            tempObj.transform.DOLocalMove(new Vector3(-3.882f, -0.528f, 0), 1).OnComplete(() => 
                            {
                                SoundManager.instance.PlayEffect(mudPuttingSound);
                                // The trowel still has the +100 lift from pickup, so subtracting
                                // 100 saves its normal order for the end of the chain; for example
                                // 103 here restores 3. Meanwhile fixed orders 5 and 6 draw the
                                // trowel and mud.
                                int sortOrder = tempObj.GetComponent<SpriteRenderer>().sortingOrder - 100;
                                tempObj.GetComponent<SpriteRenderer>().sortingOrder = 5;
                                tempObj.transform.GetChild(0).GetChild(0).GetComponent<SpriteRenderer>().sortingOrder = 6;
                                tempObj.transform.DORotate(new Vector3(0, 0, 30), 1);
                                tempObj.transform.DOLocalMove(new Vector3(-4.111f, 0.156f, 0), 1).OnComplete(() => 
                                {
                                    // The scoop runs on one timeline after arrival: 10 degrees by
                                    // 0.25 s, 40 degrees by 0.5 s where the mud is delivered, 61.1
                                    // degrees by 0.63 s, and 47.3 degrees from 1.63 s to 1.73 s,
                                    // when the trowel starts back.
                                    tempObj.transform.DORotate(new Vector3(0, 0, 10), 0.25f);
                                    tempObj.transform.DORotate(new Vector3(0, 0, 40), 0.25f).SetDelay(0.25f).OnComplete(()=> 
                                    {
                                        // The mud is the first child of the trowel's first child,
                                        // as set up at pickup.
                                        Transform mudChild = tempObj.transform.GetChild(0).GetChild(0);
                                        mudChild.rotation = Quaternion.Euler(Vector3.zero);
                                        // Destroy takes effect at the end of the frame, so the
                                        // mud's name and position read below are still valid.
                                        Destroy(mudChild.gameObject);
                                        // The dig spot needs a child with the same name as each
                                        // mud piece; that child is shown in place of the destroyed
                                        // mud.
                                        digPlace.transform.Find(mudChild.name).gameObject.SetActive(true);
                                        hitPS.transform.position = mudChild.transform.position;
                                        hitPS.Play();
                                        SoundManager.instance.PlayEffect(SoundManager.instance.hitPSEffect);
                                    });
                                    tempObj.transform.DORotate(new Vector3(0, 0, 61.1f), 0.13f).SetDelay(0.5f);
                                    tempObj.transform.DORotate(new Vector3(0, 0, 47.3f), 0.1f).SetDelay(1.63f).OnComplete(() => 
                                    {
                                        // The trowel heads back to world (-1.93, 0.98) upright,
                                        // gets its saved sorting order, and input resumes.
                                        tempObj.transform.DOMove(new Vector3(-1.93f, 0.98f, 0), 1);
                                        tempObj.transform.DORotate(new Vector3(0, 0, 0), 0.13f);
                                        tempObj.GetComponent<SpriteRenderer>().sortingOrder = sortOrder;
                                        stop = false;
                                        // Once no mud is left, the mud step ends and the trowel is
                                        // parked at local (-4.372, -0.552) before its pulse and
                                        // the hint restart.
                                        if(arrayOfMuds.Count == 0)
                                        {
                                            isMudPuttingDone = true;
                                            tempObj.transform.DOLocalMove(new Vector3(-4.372f, -0.552f, 0), 1).OnComplete(() => 
                                            {
                                                TrowelTool.transform.DOScale(0.9f, 0.5f).SetLoops(-1);
                                                indicator.SetActive(true);
                                                indicator.transform.position = new Vector3(-1.919f, -1.411f, 0);
                                                indicator.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 130));
                                                indicator.transform.DOMove(new Vector3(-1.919f, -1.039f, 0), 0.5f).SetLoops(-1);
                                            });
                                        }
                                    });
                                });
                            });
                        }
                    }
                }
                else if (!isTappingMudDone)
                {
                    if (selectedItem.GetComponent<PolygonCollider2D>().bounds.Intersects(digPlace.bounds))
                    {
                        indicator.SetActive(false);
                        indicator.transform.DOPause();
                        SoundManager.instance.PlayEffect(SoundManager.instance.arrayOfCheerUps[Random.Range(0, SoundManager.instance.arrayOfCheerUps.Length)]);
                        GameObject tempObj = selectedItem;
                        selectedItem = null;
                        stop = true;

                        SoundManager.instance.PlayLoop(mudLevelingSound);
                        mudPS.Play();
                        // Turns the trowel by -24.16 degrees for 0.25 s, eight times, two seconds
                        // in all to match the two second fades below; the looping sound and mud
                        // particles stop when it ends.
                        tempObj.transform.DORotate(new Vector3(0, 0, -24.16f), 0.25f, RotateMode.WorldAxisAdd).SetLoops(8).OnComplete(()=> 
                        {
                            SoundManager.instance.StopLoop();
                            mudPS.Stop();
                        });
                        // Leveling fades every dig spot child whose name starts with 'S' to
                        // transparent and all others to opaque white.
                        int childCount = digPlace.transform.childCount;
                        bool isLeveled = false;
                        for (int i = 0; i < childCount; i++)
                        {
                            if(digPlace.transform.GetChild(i).name[0] == 'S')
                            {
                                digPlace.transform.GetChild(i).GetComponent<SpriteRenderer>().DOColor(new Color(1, 1, 1, 0), 2);
                            }
                            else
                            {
                                digPlace.transform.GetChild(i).GetComponent<SpriteRenderer>().DOColor(new Color(1, 1, 1, 1), 2).OnComplete(() => 
                                {
                                    // isLeveled is shared by every fade callback, so only the
                                    // first non-'S' fade to finish runs the rest; if every name
                                    // starts with 'S', nothing below runs and stop stays true.
                                    if (isLeveled) return;
                                    isLeveled = true;
                                    SpriteRenderer[] list = tempObj.GetComponentsInChildren<SpriteRenderer>();
                                    foreach (var child in list)
                                        child.sortingOrder -= 100;
                                    // The trowel jumps to local (0.24, 0.93), then the cart drives
                                    // off to x 10, and the grass slides in to x 2.97 as the
                                    // leveling step is marked done.
                                    tempObj.transform.DOLocalJump(new Vector3(0.24f, 0.93f, 0), 1, 1, 1).OnComplete(() => 
                                    {
                                        cartObject.DOMoveX(10, 1).OnComplete(() => 
                                        {
                                            glassObject.transform.DOMoveX(2.97f, 1);
                                            stop = false;
                                            isTappingMudDone = true;
                                            indicator.SetActive(true);
                                            indicator.transform.position = new Vector3(2.83f, -0.49f, 0);
                                            indicator.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 130));
                                            indicator.transform.DOMove(new Vector3(2.83f, -0.23f, 0), 0.5f).SetLoops(-1);
                                        });
                                    });
                                });
                            }
                        }
                    }
                }
                else if (!isGrassPlaced)
                {
                    // The grass needs only its sprite box to touch the dig spot.
                    if (selectedItem.GetComponent<SpriteRenderer>().bounds.Intersects(digPlace.bounds))
                    {
                        SoundManager.instance.PlayEffect(SoundManager.instance.arrayOfCheerUps[Random.Range(0, SoundManager.instance.arrayOfCheerUps.Length)]);
                        indicator.SetActive(false);
                        indicator.transform.DOPause();
                        GameObject tempObj = selectedItem;
                        selectedItem = null;
                        stop = true;
                        glassObject.transform.DOMove(new Vector3(-1.862f,-1.783f,0), 1).OnComplete(() => 
                        {
                            hitPS.transform.position = glassObject.transform.position;
                            hitPS.Play();
                            SoundManager.instance.PlayEffect(SoundManager.instance.hitPSEffect);
                            // Once the grass lands, the dig spot is hidden and the grass fades out
                            // over one second after a half second delay.
                            digPlace.gameObject.SetActive(false);
                            glassObject.GetComponent<SpriteRenderer>().DOColor(new Color(1, 1, 1, 0), 1).SetDelay(0.5f).OnComplete(() => 
                            {
                                // The camera pans to x -9.6 after one second, but part1 and stop
                                // change at once, so the net steps take input before the pan ends.
                                myCamera.transform.DOMoveX(-9.6f, 1).SetDelay(1);
                                part1 = true;
                                stop = false;
                                indicator.SetActive(true);
                                indicator.transform.position = new Vector3(-12.31f, 1.3f, 0);
                                indicator.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 130));
                                indicator.transform.DOMove(new Vector3(-12.31f, 1.71f, 0), 0.5f).SetLoops(-1);
                            });
                        });
                    }
                }
            }
        }
    }

    /// <summary>
    /// Drops a held item that missed its target: restarts its paused tweens, removes the 100
    /// sorting orders added at pickup, snaps it back to previousPosition and frees input.
    /// Successful drops have already cleared selectedItem, so a release after them does nothing.
    /// </summary>
    void OnTouchEnded()
    {
        if (selectedItem != null)
        {
            // The trowel gets a fresh pulse only when DOTween reports no tween on its transform.
            if (selectedItem.name == TrowelTool.name && !DOTween.IsTweening(selectedItem.transform))
            {
                selectedItem.transform.DOScale(0.9f, 0.5f).SetLoops(-1);
            }
            // Stops a looping sound that may have started while the item was held.
            SoundManager.instance.StopLoop();
            // Replays tweens on the item from their start, such as a pulse paused at pickup.
            selectedItem.transform.DORestart();
            indicator.SetActive(false);
            // The hint is killed rather than paused, so it stays hidden until a later step starts
            // a new tween on it.
            indicator.transform.DOKill();
            SpriteRenderer[] list = selectedItem.GetComponentsInChildren<SpriteRenderer>();
            foreach (var child in list)
                child.sortingOrder -= 100;
            selectedItem.transform.position = previousPosition;
            selectedItem = null;
            stop = false;
        }
    }
}

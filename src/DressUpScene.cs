/*
 * Runs a two-phase dress-up scene. In the first phase a panel button calls SelectDressAt, which
 * shows that dress under the pointer; dragging it into the character's area switches the worn
 * dress and plays the changing animation. FocusOnTableArea starts the second phase: it hides the
 * panel, zooms the camera onto the table and makes the items pulse. Items are then picked by touch
 * and dropped into the open bag. Once the last item is bagged, the bag closes, the camera zooms
 * back out and the next button appears. The bool stop keeps a second drag from starting while one
 * is in progress or an item is still flying into the bag.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class DressUpScene : MonoBehaviour
{
    [Header("DressUp Changing part")]
    public BoxCollider2D mainCharacterArea;
    public GameObject[] arrayOfDressesOnGirl = new GameObject[0];
    public GameObject[] arrayOfDressesToDrag = new GameObject[0];
    public GameObject dressingPanel;
    /// <summary>
    /// The panel's scene X position. Start shifts the panel 500 units right and slides it back over
    /// one second, and FocusOnTableArea slides it back out to the same offset.
    /// </summary>
    private float panelOriginalPosX;
    [Header("Item Collecting part")]
    public List<GameObject> arrayOfItem = new List<GameObject>(0);
    public SpriteRenderer openBag;
    public GameObject closeBag;
    [Space(10)]
    public GameObject nextButton;
    public GameObject focusOnThingsArrangingButton;
    public GameObject indicator;
    [Header("For Sounds")]
    public AudioClip dusterSound;
    [Header("For Particle System")]
    public ParticleSystem hitPS;
    public ParticleSystem fireworkPS;

    private Camera myCamera;
    private Vector3 location;
    private GameObject selectedItem;
    private bool stop;
    private Vector3 previousPosition;
    private Vector3 offset;
    private Vector3 curScreenPoint, curPosition;
    /// <summary>
    /// Index of the dragged dress. On a drop it selects the entry of arrayOfDressesOnGirl to show,
    /// so both arrays must be aligned by index.
    /// </summary>
    private int selectedDressNo;
    /// <summary>
    /// False during dressing and true after FocusOnTableArea. It chooses between the dress-drop
    /// check and the bag-drop check in OnTouchMoved.
    /// </summary>
    private bool part1Done;
    /// <summary>
    /// Set by the first successful dress drop and cleared only in OnTouchEnded. That method does
    /// nothing after a successful drop, because selectedItem is already null. The cheer and
    /// fireworks therefore play on the first change, and again only after a drag that was released
    /// elsewhere.
    /// </summary>
    private bool isDressChanged;

    private void Start()
    {
        myCamera = Camera.main;
        panelOriginalPosX = dressingPanel.transform.localPosition.x;
        dressingPanel.transform.localPosition = new Vector3(dressingPanel.transform.localPosition.x+500, dressingPanel.transform.localPosition.y, dressingPanel.transform.localPosition.z);
        dressingPanel.transform.DOLocalMoveX(panelOriginalPosX,1);
    }

    private void Update()
    {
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
        location.z = 0;

        // Touch picking works only in the table phase; dress drags start from SelectDressAt
        // instead.
        if (!stop && part1Done)
        {
            for (int i = 0; i < arrayOfItem.Count; i++)
            {
                if (arrayOfItem[i].GetComponent<SpriteRenderer>().bounds.Contains(location))
                {
                    SoundManager.instance.PlayEffect(SoundManager.instance.buttonClick);
                    selectedItem = arrayOfItem[i];
                    selectedItem.transform.DOPause();
                    previousPosition = selectedItem.transform.position;
                    stop = true;
                    var ofSprites = selectedItem.GetComponentsInChildren<SpriteRenderer>();
                    foreach (var item in ofSprites)
                    {
                        // Raising every child sprite by 100 draws the dragged item above the
                        // scene; each release path lowers it by the same amount.
                        item.sortingOrder = item.sortingOrder + 100;
                    }

                    // The offset keeps the grabbed point under the pointer. For example, an item
                    // at (2,1) grabbed at (1.5,1) has an x offset of 0.5, so moving the pointer to
                    // (3,2) puts it at (3.5,2).
                    offset = selectedItem.transform.position - myCamera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0));
                    indicator.SetActive(true);
                    indicator.transform.position = new Vector3(-5.63f, 1.25f, 0);
                    indicator.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 130));
                    // The arrow bounces toward the bag's area in an endless loop until a drop or
                    // release hides it.
                    indicator.transform.DOMove(new Vector3(-5.63f, 1.92f, 0), 0.5f).SetLoops(-1);
                    break;
                }
            }
        }
    }

    void OnTouchMoved()
    {
        if (selectedItem != null)
        {
            Vector3 curScreenPoint = new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0);
            Vector3 curPosition = myCamera.ScreenToWorldPoint(curScreenPoint) + offset;
            selectedItem.transform.position = curPosition;
            if (!part1Done)
            {
                // The drop is detected while the item is still moving, so the dress changes as
                // soon as it enters the area, without waiting for release.
                if (mainCharacterArea.bounds.Contains(selectedItem.transform.position))
                {
                    GameObject obj = selectedItem;
                    selectedItem = null;
                    stop = false;
                    // The drag copy is put back at its start position and hidden, ready for the
                    // next time its button is pressed.
                    obj.transform.position = previousPosition;
                    var ofSprites = obj.GetComponentsInChildren<SpriteRenderer>();
                    foreach (var item in ofSprites)
                    {
                        item.sortingOrder = item.sortingOrder - 100;
                    }
                    obj.SetActive(false);
                    indicator.SetActive(false);
                    indicator.transform.DOPause();
                    // All worn dresses are hidden first, so exactly one is active after the drop.
                    for (int i = 0; i < arrayOfDressesOnGirl.Length; i++)
                    {
                        arrayOfDressesOnGirl[i].SetActive(false);
                    }
                    arrayOfDressesOnGirl[selectedDressNo].SetActive(true);
                    mainCharacterArea.GetComponent<Animator>().Play("TeacherCharacter_CHANGING");
                    if (!isDressChanged)
                    {
                        isDressChanged = true;
                        SoundManager.instance.PlayEffect(SoundManager.instance.arrayOfCheerUps[Random.Range(0, SoundManager.instance.arrayOfCheerUps.Length)]);
                        fireworkPS.transform.position = Vector3.zero;
                        fireworkPS.Play();
                    }

                    focusOnThingsArrangingButton.SetActive(true);
                }
            }
            else if (openBag.bounds.Contains(selectedItem.transform.position))
            {
                hitPS.transform.position = selectedItem.transform.position;
                hitPS.Play();
                SoundManager.instance.PlayEffect(SoundManager.instance.hitPSEffect);
                indicator.SetActive(false);
                indicator.transform.DOPause();
                var ofSprites = selectedItem.GetComponentsInChildren<SpriteRenderer>();
                foreach (var item in ofSprites)
                {
                    item.sortingOrder = item.sortingOrder - 100;
                }
                // The item is parented to the bag so that the jump below runs in the bag's local
                // space.
                selectedItem.transform.parent = openBag.transform;

                GameObject obj = selectedItem;
                selectedItem = null;
                // Removing the item from the list keeps later touches from picking it and makes
                // the count reach zero after the last item.
                arrayOfItem.Remove(obj);
                obj.transform.DOScale(0.5f, 1);
                obj.transform.DORotate(new Vector3(0, 0, 360), 1, RotateMode.WorldAxisAdd);
                obj.transform.DOLocalJump(new Vector3(-0.217f, 0.33f, 0), 1, 1, 1).OnComplete(() => {
                    // stop stays true until the jump lands, which blocks a new pick during the
                    // one-second animation.
                    stop = false;

                    SoundManager.instance.PlayEffect(SoundManager.instance.arrayOfCheerUps[Random.Range(0, SoundManager.instance.arrayOfCheerUps.Length)]);

                    if (arrayOfItem.Count == 0)
                    {
                        openBag.gameObject.SetActive(false);
                        closeBag.SetActive(true);
                        // The camera returns to orthographic size 9.6 at (0,0,-10), which undoes
                        // the zoom from FocusOnTableArea.
                        myCamera.DOOrthoSize(9.6f, 1f);
                        myCamera.transform.DOMove(new Vector3(0, 0, -10), 1);
                        nextButton.SetActive(true);
                        SchoolSelection.arrayOfScenePlayed[2] = true;
                    }
                });
            }
        }
    }

    public void OnTouchEnded()
    {
        if (selectedItem != null)
        {
            if (!part1Done)
            {
                // In the dressing phase a release outside the character area hides the dragged
                // dress copy again.
                selectedItem.SetActive(false);
            }
            SoundManager.instance.StopLoop();
            isDressChanged = false;
            // DORestart restarts the item's paused tweens, so a table item resumes its pulsing
            // after release.
            selectedItem.transform.DORestart(true);
            indicator.SetActive(false);
            indicator.transform.DOKill();
            var ofSprites = selectedItem.GetComponentsInChildren<SpriteRenderer>();
            foreach (var item in ofSprites)
            {
                item.sortingOrder = item.sortingOrder - 100;
            }
            selectedItem.transform.position = previousPosition;
            selectedItem = null;
            stop = false;
        }
    }

    public void SelectDressAt(int i)
    {
        if (!stop)
        {
            // z is zeroed so the dress sits on the scene plane when it is moved to the pointer.
            location = myCamera.ScreenToWorldPoint(Input.mousePosition);
            location.z = 0;
            SoundManager.instance.PlayEffect(SoundManager.instance.buttonClick);
            selectedItem = arrayOfDressesToDrag[i];
            selectedItem.SetActive(true);
            selectedItem.transform.DOPause();
            previousPosition = selectedItem.transform.position;
            stop = true;
            var ofSprites = selectedItem.GetComponentsInChildren<SpriteRenderer>();
            foreach (var item in ofSprites)
            {
                item.sortingOrder = item.sortingOrder + 100;
            }

            selectedItem.transform.position = location;

            // The dress has just been placed at the pointer, so only the z gap to the camera
            // remains. For example, with the camera at z -10 the offset is (0,0,10), which keeps
            // later moves at z 0 and centred on the pointer.
            offset = selectedItem.transform.position - myCamera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0));
            selectedDressNo = i;
            indicator.SetActive(true);
            indicator.transform.position = new Vector3(0.68f, 4.45f, 0);
            indicator.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 130));
            indicator.transform.DOMove(new Vector3(0.68f, 5.87f, 0), 0.5f).SetLoops(-1);
        }
    }

    public void FocusOnTableArea()
    {
        part1Done = true;
        focusOnThingsArrangingButton.SetActive(false);
        dressingPanel.transform.DOLocalMoveX(panelOriginalPosX+500, 1).OnComplete(() =>{
            // The camera zooms to size 3.2 and moves to (-7.48,0,-10), after the panel has left
            // the screen.
            myCamera.DOOrthoSize(3.2f, 1);
            myCamera.transform.DOMove(new Vector3(-7.48f, 0, -10), 1);
            for (int i = 0; i < arrayOfItem.Count; i++)
            {
                // Each item grows by 0.1 over half a second and repeats forever. OnTouchBegin
                // pauses this on pick, and release restarts it.
                arrayOfItem[i].transform.DOScale(arrayOfItem[i].transform.localScale.x + 0.1f,0.5f).SetLoops(-1);
            }
        });
    }

}

/*
 * Runs a coloring mini game in which the player picks one of several characters on a main page and
 * then colors parts of its page to match a reference. On start the instruction text slides in and
 * out, and the coloring popup is hidden below its scene position. A tap on a character's collider
 * opens that character's page and fills its left half with random palette colors. After that, taps
 * color whatever collider is hit with the chosen color, and each finished color tween rechecks
 * whether every right-hand part matches the left. OpenMainPage returns to character selection.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class ColoringMiniGame : MonoBehaviour
{
    public BoxCollider2D[] arrayOfSelectionCharacter = new BoxCollider2D[4];
    public GameObject[] arrayOfColoringPages = new GameObject[4];
    public Color[] arrayOfColors = new Color[0];
    public GameObject mainPage;
    /// <summary>
    /// Local Y the popup has in the scene. Start drops the popup 100 units below it, opening a page
    /// tweens back up to it, and OpenMainPage tweens down to 100 below it again.
    /// </summary>
    private float ColoringPopUpinitPosition;
    [Space(10)]
    public Transform coloringPopup;
    /// <summary>
    /// Color applied to tapped parts. Start sets it to the first palette entry, so arrayOfColors
    /// must hold at least one color.
    /// </summary>
    private Color SelectedColor;
    [Space(10)]
    public GameObject goToMainPageButton;
    [Header("For Instructions")]
    public GameObject[] arrayOfInstructionsText;
    [Space(10)]
    public GameObject nextButton;
    public GameObject indicator;
    [Header("For Sounds")]
    public AudioClip dusterSound;
    [Header("For Particle System")]
    public ParticleSystem hitPS;
    public ParticleSystem fireworkPS;

    private Camera myCamera;
    private Vector3 location;
    private GameObject selectedItem;
    /// <summary>
    /// False while the main page is showing, so taps select a character. True once a page is open,
    /// so taps color parts instead.
    /// </summary>
    private bool stop;
    private Vector3 previousPosition;
    private Vector3 offset;
    private Vector3 curScreenPoint, curPosition;
    private Transform selectedLeftPage;
    private Transform selectedRightPage;

    private void Start()
    {
        myCamera = Camera.main;
        SelectedColor = arrayOfColors[0];
        ColoringPopUpinitPosition = coloringPopup.localPosition.y;
        coloringPopup.localPosition = new Vector3(coloringPopup.localPosition.x, coloringPopup.localPosition.y - 100, coloringPopup.localPosition.z);
        arrayOfInstructionsText[0].SetActive(true);
        // The text rises to local Y 176 over one second, stays for two seconds, moves to 385 over
        // one second, and is then hidden.
        arrayOfInstructionsText[0].transform.DOLocalMoveY(176, 1).OnComplete(() => {
            arrayOfInstructionsText[0].transform.DOLocalMoveY(385, 1).SetDelay(2).OnComplete(() => {
                arrayOfInstructionsText[0].SetActive(false);
            });
        });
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

        if (!stop)
        {
            for (int i = 0; i < arrayOfSelectionCharacter.Length; i++)
            {
                if (arrayOfSelectionCharacter[i].bounds.Contains(location))
                {
                    SoundManager.instance.PlayEffect(SoundManager.instance.buttonClick);
                    stop = true;
                    // Each coloring page must have children named "page_L" and "page_R", and the
                    // first child of each holds the colorable parts.
                    selectedLeftPage = arrayOfColoringPages[i].transform.Find("page_L").GetChild(0);
                    selectedRightPage = arrayOfColoringPages[i].transform.Find("page_R").GetChild(0);
                    // Only the left half is randomized; it acts as the reference the player copies
                    // onto the right half.
                    ColorPartsRandomly(selectedLeftPage);
                    arrayOfColoringPages[i].SetActive(true);
                    mainPage.SetActive(false);
                    goToMainPageButton.SetActive(true);
                    coloringPopup.DOLocalMoveY(ColoringPopUpinitPosition, 1);
                }
            }

        }
        else
        {
            // The hit object must have a SpriteRenderer, because the color tween is taken from it
            // without a null check.
            RaycastHit2D hit = Physics2D.Raycast(location, Vector3.forward * 2);

            if (hit.collider != null)
            {
                SoundManager.instance.PlayEffect(SoundManager.instance.buttonClick);
                // The match check runs in OnComplete, because the sprite only reaches
                // SelectedColor at the end of the 0.4 second tween.
                hit.collider.GetComponent<SpriteRenderer>().DOColor(SelectedColor, 0.4f).OnComplete(() => {
                    MatchObjectColors();
                });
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
        }
    }

    void OnTouchEnded()
    {
        if (selectedItem != null)
        {
            SoundManager.instance.StopLoop();

            selectedItem.transform.DORestart(true);
            indicator.SetActive(false);
            indicator.transform.DOPause();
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

    public void SelectColorAt(int selectedIndex)
    {
        // The index comes from a palette button and must be within arrayOfColors.
        SelectedColor = arrayOfColors[selectedIndex];
    }

    void ColorPartsRandomly(Transform temp)
    {
        var childCount = temp.childCount;
        for (int i = 0; i < childCount; i++)
        {
            // The integer Random.Range excludes its upper bound, so with four colors each part
            // gets index 0 to 3.
            temp.GetChild(i).GetComponent<SpriteRenderer>().color = arrayOfColors[Random.Range(0, arrayOfColors.Length)];
        }
    }

    void MatchObjectColors()
    {
        var correctColors = 0;
        // Parts are paired by child index, so the right half needs at least as many children, in
        // the same order, as the left.
        var initChildCount = selectedLeftPage.childCount;

        for (int i = 0; i < initChildCount; i++)
        {
            if (selectedLeftPage.GetChild(i).GetComponent<SpriteRenderer>().color == selectedRightPage.GetChild(i).GetComponent<SpriteRenderer>().color)
            {
                correctColors++;
            }
        }

        // The page counts as done only when every pair matches. For example, with 5 parts and 4
        // matches nothing happens.
        if (correctColors == initChildCount)
        {
            nextButton.SetActive(true);
            fireworkPS.transform.position = Vector3.zero;
            fireworkPS.Play();
            SoundManager.instance.PlayEffect(SoundManager.instance.hitPSEffect);
        }
    }
    public void OpenMainPage()
    {
        // Clearing stop makes taps select characters again; every coloring page is hidden,
        // whichever one was open.
        stop = false;
        for (int i = 0; i < arrayOfColoringPages.Length; i++)
        {
            arrayOfColoringPages[i].SetActive(false);
        }
        mainPage.SetActive(true);
        goToMainPageButton.SetActive(false);
        coloringPopup.DOLocalMoveY(ColoringPopUpinitPosition - 100, 1);
    }
}

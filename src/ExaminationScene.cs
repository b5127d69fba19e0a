/*
 * Runs an addition quiz. On start it picks a character index not yet used in earlier loads and
 * blanks the sum of that index's equation; the other equations show their sums. Answer tiles get
 * the correct sum plus distinct decoy digits. A typed subtitle dialog plays first, and when its
 * queue empties it clears stop so tiles can be dragged. Dropping the tile whose number equals the
 * blank's sum onto that equation queues the post-answer lines and restarts the dialog. It then
 * shows the refresh button, or the next button once every character has been used.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class ExaminationScene : MonoBehaviour
{
    [Header ("For Characters")]
    public Animator teacherCharacter;
    public GameObject[] arrayOfCharacters = new GameObject[4];

    [Header("For Subtitle System")]
    public Text subtitleText;
    public List<string> arrayOfChatMessages = new List<string>();
    public List<string> arrayOfPostChatMessages = new List<string>();

    [Space(10)]
    public Text[] arrayOfNames = new Text[0];
    public int selectedCharacterNumber = 0;
    public BoxCollider2D[] arrayOfEquations = new BoxCollider2D[0];
    public GameObject[] arrayOfAnswers = new GameObject[0];

    [Space(10)]
    public GameObject nextButton;
    public GameObject refreshButton;
    /// <summary>
    /// Static, so it outlives scene reloads; each entry is a character index already quizzed. It is
    /// cleared only when its count reaches arrayOfCharacters.Length after a correct answer.
    /// </summary>
    private static List<int> arrayOfCharacterNumberUsed = new List<int>();
    public GameObject indicator;

    public List<AudioClip> arrayOfPreAudios = new List<AudioClip>();
    public List<AudioClip> arrayOfPreAudiosForCharacters = new List<AudioClip>();
    public List<AudioClip> arrayOfPostAudios = new List<AudioClip>();
    public List<AudioClip> arrayOfPostAudiosForCharacters = new List<AudioClip>();

    [Header ("For Sounds")]
    public AudioClip dusterSound;

    [Header("For Particle System")]
    public ParticleSystem hitPS;
    public ParticleSystem fireworkPS;

    //For touch 
    private Camera myCamera;
    private Vector3 location;
    private GameObject selectedItem;
    private Vector3 previousPosition;
    /// <summary>
    /// Starts true so dragging stays blocked until the opening dialog finishes and DialogSystem
    /// sets it false.
    /// </summary>
    private bool stop = true;
    private Vector3 offset;
    private Vector3 curScreenPoint;
    private Vector3 curPosition;
    /// <summary>
    /// Sum of the blanked equation; set to -1 after a correct drop so no tile can match it again.
    /// </summary>
    private int endAnswer;
    private BoxCollider2D destinationBox;
    /// <summary>
    /// Every number already written on an answer tile, so decoys differ from the answer and from
    /// each other.
    /// </summary>
    private List<int> arrayOfOptions = new List<int>();

    private void Start()
    {
        myCamera = Camera.main;
        // Must run before the dialog starts, because it writes the chosen character's clip into
        // arrayOfPreAudios[1].
        createNewValues();
        // The count already includes the character just picked, so a value above 1 means a later
        // load; the first chat line and its clip are then dropped.
        if (arrayOfCharacterNumberUsed.Count > 1)
        {
            arrayOfChatMessages.RemoveAt(0);
            arrayOfPreAudios.RemoveAt(0);
        }
        StartCoroutine(DialogSystem());
    }

    void Update()
    {
        // Only one branch runs per frame: a press begins a drag, a release ends it, and otherwise
        // a held button moves it.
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
            for (int i = 0; i < arrayOfAnswers.Length; ++i)
            {
                GameObject temp = arrayOfAnswers[i];
                // Hit test uses the tile's collider bounds in world space, with z flattened to 0
                // above.
                if (temp.GetComponent<BoxCollider2D>().bounds.Contains(location))
                {
                    SoundManager.instance.PlayEffect(SoundManager.instance.buttonClick);
                    selectedItem = temp;
                    previousPosition = selectedItem.transform.position;
                    // Blocks picking a second tile while this one is dragged.
                    stop = true;
                    selectedItem.transform.DOPause();
                    var ofSprites = selectedItem.GetComponentsInChildren<SpriteRenderer>();
                    foreach (var item in ofSprites)
                    {
                        // Adds 100 to sorting so the dragged tile draws above the others;
                        // OnTouchEnded or a correct drop subtracts the same 100.
                        item.sortingOrder += 100;
                    }
                    Canvas canvas = selectedItem.GetComponentInChildren<Canvas>();
                    canvas.sortingOrder += 100;

                    // The offset keeps the grab point under the cursor instead of snapping the
                    // tile's pivot to it.
                    offset = selectedItem.transform.position - myCamera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0f));
                    break;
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
            // Needs both the tile's position inside the blank equation's bounds and the tile's
            // text (first child's first child) parsing to endAnswer. A wrong tile passing over is
            // ignored and returns home on release.
            if (destinationBox.bounds.Contains(selectedItem.transform.position) && endAnswer == int.Parse(selectedItem.transform.GetChild(0).GetChild(0).GetComponent<Text>().text))
            {
                GameObject obj = selectedItem;
                selectedItem = null;
                stop = true;
                endAnswer = -1;

                SoundManager.instance.PlayEffect(SoundManager.instance.arrayOfCheerUps[Random.Range(0, SoundManager.instance.arrayOfCheerUps.Length)]);

                var ofSprites = obj.GetComponentsInChildren<SpriteRenderer>();
                foreach (var item in ofSprites)
                {
                    item.sortingOrder -= 100;
                }
                Canvas canvas = obj.GetComponentInChildren<Canvas>();
                canvas.sortingOrder -= 100;

                // Snaps the tile to x 0.5 on the equation's row.
                obj.transform.position = new Vector3(0.5f, destinationBox.transform.position.y, 0f);
                SoundManager.instance.PlayEffect(SoundManager.instance.hitPSEffect);
                hitPS.transform.position = obj.transform.position;
                hitPS.Play();
                stop = true;

                // Once every character index is used, the list is reset for a new round and next
                // is shown. Otherwise refresh offers another character.
                if (arrayOfCharacterNumberUsed.Count == arrayOfCharacters.Length)
                {
                    arrayOfCharacterNumberUsed.Clear();
                    nextButton.SetActive(true);
                }
                else
                {
                    refreshButton.SetActive(true);
                }
               

                SchoolSelection.arrayOfScenePlayed[0] = true;
                // Post messages and post audios are appended by the same index, so
                // arrayOfPostAudios needs at least as many entries as arrayOfPostChatMessages.
                for (int i = 0; i < arrayOfPostChatMessages.Count; ++i)
                {
                    arrayOfChatMessages.Add(arrayOfPostChatMessages[i]);
                    arrayOfPreAudios.Add(arrayOfPostAudios[i]);
                }
                subtitleText.enabled = true;
                StartCoroutine(DialogSystem());
            }
        }
    }


    void OnTouchEnded()
    {
        if (selectedItem != null)
        {
            SoundManager.instance.StopLoop();
            selectedItem.transform.DORestart(true);
            var ofSprites = selectedItem.GetComponentsInChildren<SpriteRenderer>();
            foreach (var item in ofSprites)
            {
                item.sortingOrder -= 100;
            }
            selectedItem.GetComponentInChildren<Canvas>().sortingOrder -= 100;
            selectedItem.transform.position = previousPosition;
            selectedItem = null;
            stop = false;
        }
    }

    void createNewValues()
    {
        // The character index also selects the equation row, so row i belongs to character i.
        int randomNumber = GetARandomCharacter();
        for (int i = 0; i < arrayOfEquations.Length; ++i)
        {
            // Integer Random.Range excludes the maximum, so operands are 0 to 9 and sums 0 to 18.
            int firstOperand = Random.Range(0, 10);
            int secondOperand = Random.Range(0, 10);
            if (i == randomNumber)
            {
                destinationBox = arrayOfEquations[i];
                selectedCharacterNumber = i;
                // Pre-audio slot 1 and post-audio slot 0 are swapped for the chosen character's
                // clips.
                arrayOfPreAudios[1] = arrayOfPreAudiosForCharacters[selectedCharacterNumber];
                arrayOfPostAudios[0] = arrayOfPostAudiosForCharacters[selectedCharacterNumber];
                destinationBox.GetComponent<Text>().text = firstOperand + " + " + secondOperand + " = ___";
                StartCoroutine(createReleventResults(firstOperand, secondOperand));
            }
            else
            {
                arrayOfEquations[i].GetComponent<Text>().text = firstOperand + " + " + secondOperand + " = " + (firstOperand + secondOperand);
            }
        }
    }

    int GetARandomCharacter()
    {
        // Draws again by recursion until the index is not in the static used list, then records
        // it.
        int returnValue = Random.Range(0, arrayOfCharacters.Length);
        if (arrayOfCharacterNumberUsed.Contains(returnValue))
        {
            return GetARandomCharacter();
        }
        arrayOfCharacterNumberUsed.Add(returnValue);
        return returnValue;
    }

    IEnumerator createReleventResults(int firstOperand, int secondOperand)
    {
        yield return new WaitForSeconds(0.01f);
        endAnswer = firstOperand + secondOperand;
        arrayOfOptions.Add(endAnswer);
        // The correct sum goes on one random tile and decoys fill the rest. For example, 4 + 7
        // puts 11 on one tile, and each other tile gets a distinct digit from 0 to 9.
        int ranNum = Random.Range(0, arrayOfAnswers.Length);
        Text randomPlace = arrayOfAnswers[ranNum].GetComponentInChildren<Text>();
        randomPlace.text = endAnswer.ToString();
        for (int i = 0; i < arrayOfAnswers.Length; ++i)
        {
            if (ranNum != i)
            {
                arrayOfAnswers[i].GetComponentInChildren<Text>().text = GetARandomAnswers().ToString();
            }
        }
    }

    int GetARandomAnswers()
    {
        // Draws 0 to 9 until the value is absent from arrayOfOptions, then records it so later
        // decoys differ.
        int returnValue = UnityEngine.Random.Range(0, 10);
        if (arrayOfOptions.Contains(returnValue))
        {
            return GetARandomAnswers();
        }
        arrayOfOptions.Add(returnValue);
        return returnValue;
    }

    /// <summary>
    /// Types the first queued message at one character per 0.05 s, removes it, waits 1 s, and
    /// starts itself again for the next message.
    /// </summary>
    IEnumerator DialogSystem()
    {
        yield return new WaitForSeconds(0.1f);
        subtitleText.text = string.Empty;

        int currentIndex = 0;
        string currentMessageToType = arrayOfChatMessages[0];
        // The clip is taken from the front of arrayOfPreAudios and removed, so messages and clips
        // advance together.
        SoundManager.instance.PlayEffect(arrayOfPreAudios[0]);
        arrayOfPreAudios.RemoveAt(0);

        do
        {
            // A '9' in a message is replaced by the chosen character's name text, so a literal 9
            // is never shown.
            if (currentMessageToType[currentIndex] == '9') //For name
            {
                subtitleText.text += arrayOfNames[selectedCharacterNumber].text;
            }
            else
            {
                subtitleText.text += currentMessageToType[currentIndex];
            }
            yield return new WaitForSeconds(0.05f);
            currentIndex += 1;
        } while (currentIndex < currentMessageToType.Length);

        arrayOfChatMessages.Remove(currentMessageToType);

        yield return new WaitForSeconds(1f);

        
        if (arrayOfChatMessages.Count != 0)
        {
            StartCoroutine(DialogSystem());
            // When one message remains, the chosen character plays its attendance animation while
            // that message types.
            if (arrayOfChatMessages.Count == 1)
            {
                arrayOfCharacters[selectedCharacterNumber].GetComponent<Animator>().Play("CHARACTER_Attendence");
            }
        }
        else
        {
            // Queue empty: subtitles hide and tiles become draggable.
            subtitleText.enabled = false;
            stop = false;
        }
    }

    public void RunSceneForTheNextCharacter()
    {
        // Reloading resets instance fields but not the static used-character list.
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }
}

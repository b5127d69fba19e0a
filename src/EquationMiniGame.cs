/*
 * Runs an addition mini game with two random equations, each of the form a + b with operands 0 to
 * 9. Each equation has a list of answer boxes: one box gets the true sum and the others get
 * distinct random digits. The player drags a numbered box, and the name of the box's parent
 * ("Answers_1" or "Answers_2") decides which equation and destination it is checked against. A
 * correct value snaps into place while it is still being dragged. A wrong one plays a sound on
 * release and springs back. When both equations are solved, the next and refresh buttons appear.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class EquationMiniGame : MonoBehaviour
{
    public Text[] arrayOfEquationBoxes = new Text[2];
    public SpriteRenderer destinationBox1;
    public SpriteRenderer destinationBox2;
    [Header("For Instructions")]
    public GameObject[] arrayOfInstructionsText;

    [Header("For Answers")]
    public List<GameObject> arrayOfBoxesToDrag = new List<GameObject>();
    public List<Text> arrayOfAnswerBoxes1 = new List<Text>();
    public List<Text> arrayOfAnswerBoxes2 = new List<Text>();
    [Space(10)]
    public GameObject introTitle;
    public GameObject nextButton;
    public GameObject refreshButton;
    public GameObject indicator;
    [Header("For Sounds")]
    public AudioClip wrongsound;
    [Header("Particle System")]
    public ParticleSystem hitPS;

    private Camera myCamera;
    private Vector3 location;
    private GameObject selectedItem;
    private bool stop;
    private Vector3 previousPosition;
    private Vector3 offset;
    private Vector3 curScreenPoint, curPosition;
    /// <summary>
    /// Correct sums for the two equations. A solved equation is set to -1, which no parsed box
    /// value can equal, and both being -1 marks the board as done.
    /// </summary>
    private int endAnswer1;
    private int endAnswer2;

    private void Start()
    {
        myCamera = Camera.main;
        arrayOfInstructionsText[0].SetActive(true);
        arrayOfInstructionsText[0].transform.DOLocalMoveY(176, 1).OnComplete(() => {
            arrayOfInstructionsText[0].transform.DOLocalMoveY(385, 1).SetDelay(2).OnComplete(() => {
                arrayOfInstructionsText[0].SetActive(false);
            });
        });
        StartCoroutine(createNewValues());
    }

    // Update is called once per frame
    void Update()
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

            for (int i = 0; i < arrayOfBoxesToDrag.Count; i++)
            {
                GameObject temp = arrayOfBoxesToDrag[i];
                if (temp.GetComponent<BoxCollider2D>().bounds.Contains(location))
                {
                    SoundManager.instance.PlayEffect(SoundManager.instance.buttonClick);
                    selectedItem = temp;
                    previousPosition = selectedItem.transform.position;
                    stop = true;
                    selectedItem.transform.DOPause();
                    var ofSprites = selectedItem.GetComponentsInChildren<SpriteRenderer>();
                    foreach (var item in ofSprites)
                    {
                        item.sortingOrder = item.sortingOrder + 100;
                    }
                    var canvas = selectedItem.GetComponentInChildren<Canvas>();
                    // The box's number is drawn on a child Canvas, so that canvas is raised along
                    // with the sprites to keep the text above the scene.
                    canvas.sortingOrder += 100;
                    offset = selectedItem.transform.position - myCamera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0));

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

            // The dragged box must have a parent, because its name routes the checks below.
            if (selectedItem.transform.parent.name == "Answers_1")
            {
                if (destinationBox1.bounds.Contains(selectedItem.transform.position))
                {
                    // The box's number is read from the Text two levels down. int.Parse throws if
                    // that text is not an integer.
                    if (endAnswer1 == int.Parse(selectedItem.transform.GetChild(0).GetChild(0).GetComponent<Text>().text))
                    {
                        GameObject obj = selectedItem;
                        selectedItem = null;

                        SoundManager.instance.PlayEffect(SoundManager.instance.arrayOfCheerUps[UnityEngine.Random.Range(0,SoundManager.instance.arrayOfCheerUps.Length)]);
                        var ofSprites = obj.GetComponentsInChildren<SpriteRenderer>();
                        foreach (var item in ofSprites)
                        {
                            item.sortingOrder = item.sortingOrder - 100;
                        }
                        var canvas = obj.GetComponentInChildren<Canvas>();
                        canvas.sortingOrder -= 100;

                        // A correct box is released while still moving. It is snapped to its
                        // destination, and its sort orders are lowered here, because OnTouchEnded
                        // will see selectedItem as null.
                        obj.transform.position = destinationBox1.transform.position;
                        SoundManager.instance.PlayEffect(SoundManager.instance.hitPSEffect);
                        hitPS.transform.position = obj.transform.position;
                        hitPS.Play();
                        // Setting the answer to -1 makes any later drop on this destination fail
                        // the match and play the wrong sound in OnTouchEnded.
                        endAnswer1 = -1;
                        stop = false;
                        if (endAnswer1 == -1 && endAnswer2 == -1)
                        {
                            StartCoroutine(ResetTheBoard());
                        }

                    }
                }
            }
            else if (selectedItem.transform.parent.name == "Answers_2")
            {
                if (destinationBox2.bounds.Contains(selectedItem.transform.position))
                {
                    if (endAnswer2 == int.Parse(selectedItem.transform.GetChild(0).GetChild(0).GetComponent<Text>().text))
                    {
                        GameObject obj = selectedItem;
                        selectedItem = null;
                        SoundManager.instance.PlayEffect(SoundManager.instance.arrayOfCheerUps[UnityEngine.Random.Range(0, SoundManager.instance.arrayOfCheerUps.Length)]);

                        var ofSprites = obj.GetComponentsInChildren<SpriteRenderer>();
                        foreach (var item in ofSprites)
                        {
                            item.sortingOrder = item.sortingOrder - 100;
                        }
                        var canvas = obj.GetComponentInChildren<Canvas>();
                        canvas.sortingOrder -= 100;

                        obj.transform.position = destinationBox2.transform.position;
                        SoundManager.instance.PlayEffect(SoundManager.instance.hitPSEffect);
                        hitPS.transform.position = obj.transform.position;
                        hitPS.Play();
                        endAnswer2 = -1;
                        stop = false;
                        if (endAnswer1 == -1 && endAnswer2 == -1)
                        {
                            StartCoroutine(ResetTheBoard());
                        }

                    }
                }
            }
        }
    }

    void OnTouchEnded()
    {
        if (selectedItem != null)
        {
            
            // Reaching this point means no correct match happened during the drag. A box released
            // over a destination therefore held a wrong number, or that destination was already
            // solved.
            if (destinationBox1.bounds.Contains(selectedItem.transform.position))
            {
                if (endAnswer1 != int.Parse(selectedItem.transform.GetChild(0).GetChild(0).GetComponent<Text>().text))
                {
                    SoundManager.instance.PlayEffect(wrongsound);
                }
            }
            else if (destinationBox2.bounds.Contains(selectedItem.transform.position))
            {
                if (endAnswer2 != int.Parse(selectedItem.transform.GetChild(0).GetChild(0).GetComponent<Text>().text))
                {
                    SoundManager.instance.PlayEffect(wrongsound);
                }
            }
            SoundManager.instance.StopLoop();
            selectedItem.transform.DORestart(true);
            var ofSprites = selectedItem.GetComponentsInChildren<SpriteRenderer>();
            foreach (var item in ofSprites)
            {
                item.sortingOrder = item.sortingOrder - 100;
            }
            var canvas = selectedItem.GetComponentInChildren<Canvas>();
            canvas.sortingOrder -= 100;
            // The box returns to where it was picked up, whether it was released over a
            // destination or not.
            selectedItem.transform.position = previousPosition;
            selectedItem = null;
            stop = false;
        }

    }

    IEnumerator createNewValues()
    {
        // The short wait lets the scene finish starting before the boxes are filled.
        yield return new WaitForSeconds(0.1f);
        for (int i = 0; i < arrayOfEquationBoxes.Length; i++)
        {
            int firstOperand = Random.Range(0, 10);
            int secondOperand = Random.Range(0, 10);
            arrayOfEquationBoxes[i].text = firstOperand.ToString() + " + " + secondOperand.ToString() + " =";
            // Equation 0 uses arrayOfAnswerBoxes1 and every other index uses arrayOfAnswerBoxes2,
            // so two equation boxes match the two answer lists.
            StartCoroutine(createReleventResults(firstOperand, secondOperand, i, i == 0 ? arrayOfAnswerBoxes1 : arrayOfAnswerBoxes2));
        }
    }

    IEnumerator createReleventResults(int firstOperand, int secondOperand, int equationNumber, List<Text> arrayOfAnswerBoxes)
    {
        // endAnswer1 and endAnswer2 are set only after this wait, so drops made before it are
        // checked against their default of 0.
        yield return new WaitForSeconds(0.01f);
        int endAnswer = firstOperand + secondOperand;
        if (equationNumber == 0)
        {
            endAnswer1 = endAnswer;
        }
        else
        {
            endAnswer2 = endAnswer;
        }
        // The true sum goes into one randomly chosen box, and the other boxes get distractors. For
        // example, 4 + 3 puts 7 into box ranNum.
        int ranNum = Random.Range(0, arrayOfAnswerBoxes.Count);
        Text randomPlace = arrayOfAnswerBoxes[ranNum];
        randomPlace.text = endAnswer + "";
        yield return new WaitForSeconds(0.25f);
        List<int> arrayOfGeneratedNumbers = new List<int>();
        // Seeding the list with the sum keeps distractors from repeating it. Each distractor is
        // also added, so no two boxes show the same digit.
        arrayOfGeneratedNumbers.Add(endAnswer);
        for (int i = 0; i < arrayOfAnswerBoxes.Count; i++)
        {
            if (ranNum != i)
            {
                arrayOfAnswerBoxes[i].text = getARandomAnswer(arrayOfGeneratedNumbers) + "";
                // Distractors appear one at a time, a quarter second apart.
                yield return new WaitForSeconds(0.25f);
            }
        }
    }

    int getARandomAnswer(List<int> arrayOfGeneratedNumbers)
    {
        // Draws a digit from 0 to 9 and redraws whenever the digit is already used. The recursion
        // returns only while an unused digit remains, so each list needs fewer distractor boxes
        // than the digits left. Sums from 10 to 18 never block a digit.
        int i = Random.Range(0, 10);
        if (arrayOfGeneratedNumbers.Contains(i))
        {
            return getARandomAnswer(arrayOfGeneratedNumbers);
        }
        arrayOfGeneratedNumbers.Add(i);
        return i;
    }

    IEnumerator ResetTheBoard()
    {
        yield return new WaitForSeconds(0.1f);
        // Both buttons appear 0.1 seconds after the second equation is solved.
        nextButton.SetActive(true);
        refreshButton.SetActive(true);
    }
}

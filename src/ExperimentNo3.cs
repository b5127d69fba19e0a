/*
 * Runs a three-stage drag-and-tap activity: drag each item onto its matching slot, drag a lighter
 * onto a candle, then tap the balloon. Update turns mouse down, held and up into OnTouchBegin,
 * OnTouchMoved and OnTouchEnded, which share selectedItem, stop, previousPosition and offset. The
 * stage comes from state: while arrayOfItemsToPlace has entries it is the item stage, once it is
 * empty and isCandleBurned is false it is the lighter stage, and otherwise it is the balloon
 * stage. The two item lists are parallel, so entry i of one belongs with entry i of the other.
 * DOTween chains slide the next object in and run the lighter sequence, whose last callback starts
 * the balloon stage.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using UnityEngine.UI;

public class ExperimentNo3 : MonoBehaviour
{
	[Header("For Characters")]
	public GameObject currentCharacter;
	public Transform tableObject;

	private Camera myCamera;
	private Vector3 location;

	// for item Placemnet
	[Header("For Item placement")]
	public List<GameObject> arrayOfItemsToPlace = new List<GameObject>();
	public List<GameObject> arrayOfItemsPlacesForItems = new List<GameObject>();
	/// <summary>
	/// Index into both parallel lists for the dragged item; -1 means none.
	/// </summary>
	private int selectedItemNumber = -1;
	private GameObject selectedItem;
	/// <summary>
	/// Blocks new picks while a drag or the lighter sequence runs; the balloon tap sets it and
	/// nothing here clears it again, so later taps do nothing.
	/// </summary>
	private bool stop;

	/// <summary>
	/// Where a released object snaps back to, and where the lighter jumps back to after lighting
	/// the candle.
	/// </summary>
	private Vector3 previousPosition;
	/// <summary>
	/// Gap between the object and the pointer at pick time, added while moving so the object keeps
	/// its grab point instead of jumping its pivot to the cursor.
	/// </summary>
	private Vector3 offset;
	private Vector3 curScreenPoint;
	private Vector3 curPosition;

	[Header("For Lighter Task")]
	public GameObject lighterObject;
	public SpriteRenderer CandleObject;
	private bool isCandleBurned;
	public Sprite[] arrayOfLighterFrames = new Sprite[] { };
	public ParticleSystem powderPS;
	public ParticleSystem bubblesPS;

	[Header("For Ballon Task")]
	public GameObject ballonObject;
	public GameObject ballonObjectWithAnimation;

	[Space(10)]
	public GameObject loadingBarBg;
	public Image loadingBarFill;

	[Space(10)]
	public GameObject nextButton;
	public GameObject indicator;

	[Header("For Sounds")]
	public AudioClip lighterSound;
	public GameObject burnerSound;
	public GameObject experiementSound;
	public AudioClip ballonSound;
	public AudioClip laughingSound;

	[Header("For Particle System")]
	public ParticleSystem hitPS;
	public ParticleSystem fireworkPS;
	public ParticleSystem shinePS;

	void Start()
	{
		myCamera = Camera.main;

		currentCharacter.transform.DOMoveX(2.72f, 1f);
		// The first item slides in only after the table finishes arriving.
		tableObject.DOLocalMoveY(-208f, 1f)
		.OnComplete(() =>
		{
			arrayOfItemsToPlace[0].transform.DOMoveX(2.62f, 1f);
		});
	}

	void Update()
	{
		// The else-if order makes a press frame run only the begin handler and a release frame
		// only the end handler; frames in between move.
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

	void OnTouchBegin()
	{
		location = myCamera.ScreenToWorldPoint(Input.mousePosition);
		// Zeroing z lets Bounds.Contains test the point in the sprites' 2D plane.
		location.z = 0f;

		if (!stop)
		{
			if (arrayOfItemsToPlace.Count != 0)
			{
				for (int i = 0; i < arrayOfItemsToPlace.Count; i++)
				{
					// The first item in list order whose sprite bounds hold the point is picked;
					// break stops the search.
					if (arrayOfItemsToPlace[i].GetComponent<SpriteRenderer>().bounds.Contains(location))
					{
						SoundManager.instance.PlayEffect(SoundManager.instance.buttonClick);

						selectedItemNumber = i;

						SpriteRenderer[] children = arrayOfItemsPlacesForItems[selectedItemNumber].GetComponentsInChildren<SpriteRenderer>();
						foreach (SpriteRenderer childItem in children)
						{
							// Half alpha shows the target slot as a hint during the drag.
							childItem.color = new Color(1f, 1f, 1f, .5f);
						}

						selectedItem = arrayOfItemsToPlace[i];
						previousPosition = selectedItem.transform.position;
						stop = true;

						// Pausing the slide-in tween keeps it from fighting the drag; OnTouchEnded
						// restarts it.
						selectedItem.transform.DOPause();

						SpriteRenderer[] spriteChildren = selectedItem.GetComponentsInChildren<SpriteRenderer>();
						foreach (SpriteRenderer child in spriteChildren)
						{
							// Raising sorting order by 100 draws the dragged object on top;
							// OnTouchEnded lowers it by 100 again.
							child.sortingOrder += 100;
						}

						offset = selectedItem.transform.position - myCamera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0f));
						break;
					}
				}
			}
			else if (!isCandleBurned)
			{
				if (lighterObject.GetComponent<SpriteRenderer>().bounds.Contains(location))
				{
					SoundManager.instance.PlayEffect(SoundManager.instance.buttonClick);

					selectedItem = lighterObject;
					previousPosition = selectedItem.transform.position;
					stop = true;

					selectedItem.transform.DOPause();

					SpriteRenderer[] spriteChildren = selectedItem.GetComponentsInChildren<SpriteRenderer>();
					foreach (SpriteRenderer child in spriteChildren)
					{
						child.sortingOrder += 100;
					}

					offset = selectedItem.transform.position - myCamera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0f));

					indicator.SetActive(true);
					indicator.transform.position = new Vector3(-2f, -.72f, 0f);
					indicator.transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, 130f));
					// SetLoops(-1) repeats the bounce from y -0.72 to -0.23 endlessly until killed
					// or paused.
					indicator.transform.DOMove(new Vector3(-2f, -.23f, 0f), .5f).SetLoops(-1);
				}
			}
			else
			{
				if (ballonObjectWithAnimation.GetComponent<BoxCollider2D>().bounds.Contains(location))
				{
					stop = true;
					ballonObjectWithAnimation.GetComponent<Animator>().Play("BallonToRandomPos");
					SoundManager.instance.PlayEffect(ballonSound);

					// Jumping to its own position makes the character hop in place after a 1 s
					// delay, with the laugh loop starting as the hop starts.
					currentCharacter.transform.DOJump(currentCharacter.transform.position, .5f, 1, 1f)
					.SetDelay(1f).OnStart(() =>
					{
						currentCharacter.GetComponent<Animator>().Play("CHARACTER_MadLaughing");
						SoundManager.instance.PlayLoop(laughingSound);
					})
					.OnComplete(() =>
					{
						nextButton.SetActive(true);
					});
				}
			}
		}
	}

	void OnTouchMoved()
	{
		if (selectedItem != null)
		{
			Vector3 curScreenPoint = new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0f);
			Vector3 curPosition = myCamera.ScreenToWorldPoint(curScreenPoint) + offset;

			selectedItem.transform.position = curPosition;

			if (arrayOfItemsToPlace.Count != 0)
			{
				// Placement succeeds the moment the bounds overlap during the move, not on
				// release.
				if (arrayOfItemsPlacesForItems[selectedItemNumber].GetComponent<SpriteRenderer>().bounds.Intersects(selectedItem.GetComponent<SpriteRenderer>().bounds))
				{
					GameObject temp = selectedItem;
					// Clearing selectedItem first makes OnTouchEnded skip the snap-back for this
					// drag.
					selectedItem = null;

					stop = false;

					SpriteRenderer[] children = arrayOfItemsPlacesForItems[selectedItemNumber].GetComponentsInChildren<SpriteRenderer>();
					foreach (SpriteRenderer childItem in children)
					{
						childItem.color = new Color(1f, 1f, 1f, 1f);
					}

					temp.SetActive(false);

					// Removing the same index from both lists keeps them paired; with three items,
					// placing index 1 moves the old index 2 to 1, and index 0 is the next to slide
					// in.
					arrayOfItemsToPlace.RemoveAt(selectedItemNumber);
					arrayOfItemsPlacesForItems.RemoveAt(selectedItemNumber);

					SoundManager.instance.PlayEffect(SoundManager.instance.arrayOfCheerUps[Random.Range(0, SoundManager.instance.arrayOfCheerUps.Length)]);
					shinePS.transform.position = temp.transform.position;
					shinePS.Play();

					if (arrayOfItemsToPlace.Count == 0)
					{
						// Bringing in the lighter after the last item matches the switch to the
						// lighter stage, since the list is now empty.
						lighterObject.transform.DOMoveX(2.73f, 1f);
					}
					else
					{
						arrayOfItemsToPlace[0].transform.DOMoveX(2.62f, 1f);
					}
				}
			}
			else if (!isCandleBurned)
			{
				if (CandleObject.bounds.Intersects(selectedItem.GetComponent<SpriteRenderer>().bounds))
				{
					GameObject temp = selectedItem;
					selectedItem = null;

					indicator.SetActive(false);
					indicator.transform.DOPause();

					// Frame 1 is shown while lighting; frame 0 is restored at the end of the
					// sequence.
					temp.GetComponent<SpriteRenderer>().sprite = arrayOfLighterFrames[1];
					temp.transform.DORotate(new Vector3(0f, 0f, 36.51f), 1f);
					temp.transform.DOJump(new Vector3(-1.413f, -1.455f, 0f), 1f, 1, 1f)
					.OnComplete(() =>
					{
						SoundManager.instance.PlayEffect(lighterSound);

						CandleObject.transform.Find("Fire_CandleFire").GetComponent<ParticleSystem>().Play();
						temp.transform.Find("Fire_CandleFire").GetComponent<ParticleSystem>().Play();

						burnerSound.SetActive(true);

						temp.transform.DORotate(new Vector3(0f, 0f, 0f), 1f).SetDelay(2f);
						// Both return tweens wait 2 s, so the flame burns briefly before the
						// lighter flies back and exits.
						temp.transform.DOJump(previousPosition, 1f, 1, 1f)
							.SetDelay(2f).OnComplete(() =>
							{
								stop = false;

								temp.transform.Find("Fire_CandleFire").gameObject.SetActive(false);
								temp.GetComponent<SpriteRenderer>().sprite = arrayOfLighterFrames[0];
								temp.transform.DOMoveX(10f, 1f);

								powderPS.Play();
								bubblesPS.Play();

								experiementSound.SetActive(true);

								// stop stays true from the pick until this callback, so touches
								// during the whole sequence are ignored.
								isCandleBurned = true;

								ballonObject.SetActive(false);
								ballonObjectWithAnimation.SetActive(true);
								ballonObjectWithAnimation.GetComponent<Animator>().Play("BallonFillingAnimation");
							});
					});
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
				SpriteRenderer[] children = arrayOfItemsPlacesForItems[selectedItemNumber].GetComponentsInChildren<SpriteRenderer>();
				foreach (SpriteRenderer childItem in children)
				{
					// Alpha 0 hides the slot hint again; only the item stage has a valid
					// selectedItemNumber to index with.
					childItem.color = new Color(1f, 1f, 1f, 0f);
				}

				selectedItemNumber = -1;
			}

			// Restarts the object's tweens, such as its slide-in, from the start.
			selectedItem.transform.DORestart(true);
			indicator.SetActive(false);
			// Killing, not pausing, ends the indicator's looping bounce.
			indicator.transform.DOKill();

			SpriteRenderer[] spriteChildren = selectedItem.GetComponentsInChildren<SpriteRenderer>();
			foreach (SpriteRenderer child in spriteChildren)
			{
				child.sortingOrder -= 100;
			}

			// A drop that missed its target snaps the object back to where it was picked.
			selectedItem.transform.position = previousPosition;
			selectedItem = null;
			stop = false;

		}
	}

	/// <summary>
	/// Closes this experiment: hides the button, stops the laugh loop, unloads the scene by name
	/// and has LabCleaningScene show its experiment buttons.
	/// </summary>
	public void GoToBackLabScene()
	{
		nextButton.SetActive(false);
		SoundManager.instance.StopLoop();
		SceneManager.UnloadScene("3.2.3.LaughingGasScene");
		LabCleaningScene.instance.ShowExperimentButtons();
	}
}

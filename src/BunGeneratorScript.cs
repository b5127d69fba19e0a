using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Spawns prefabToGenerate when a press starts inside this BoxCollider2D and drags it with the
/// pointer. On release it snaps the item into a free slot of the first plate in arrayOfObjectsArea
/// whose bounds hold it, or destroys it.
/// </summary>
public class BunGeneratorScript : MonoBehaviour
{
    [Header("Item Generation Data")]
    public GameObject prefabToGenerate;
    public string nameToAttachWith;
    public List<GameObject> arrayOfObjectsArea=new List<GameObject>();
    [HideInInspector]
    public GameObject selectedItem;

    Camera myCamera;
    Vector3 location;
    /// <summary>
    /// True while an item is held, so another press cannot spawn a second one.
    /// </summary>
    bool stop = false;

    Vector3 previousPosition;


    // Use this for initialization
    void Start()
    {
        myCamera = Camera.main;
    }

    // Update is called once per frame
    void Update()
    {
        //if pressed
        if (Input.GetMouseButtonDown(0))
        {
            // Down is checked first, so no move happens on the press frame.
            OnTouchBegin();
        }
        //if let go
        else if (Input.GetMouseButtonUp(0))
        {
            OnTouchEnded();
        }
        //when moving
        else if (Input.GetMouseButton(0))
        {
            OnTouchMoved();
        }
    }



    void OnTouchBegin()
    {
        //convert the coordinates of the mouse position to world 
        location = myCamera.ScreenToWorldPoint(Input.mousePosition);
        // ScreenToWorldPoint keeps the camera's z. Zeroing it puts the point on the sprite plane
        // so bounds.Contains can match.
        location.z = 0;

        //if you didn't let go off the entitiy the first time and didn't click on the button
        if (!stop && MainScript.isFirstCharacterArrived)
        {        
            //if the user clicked on the button that match the same bounderies of the entity
            if (GetComponent<BoxCollider2D>().bounds.Contains(location))
            {
                GameObject item = Instantiate(prefabToGenerate, null);
                item.name = nameToAttachWith;
                selectedItem = item;
                stop = true;

                SpriteRenderer[] spriteRenderers = selectedItem.GetComponentsInChildren<SpriteRenderer>(true);
                foreach (SpriteRenderer s in spriteRenderers)
                {
                    // Lifts the dragged item 100 orders above the scene. OnTouchEnded removes the
                    // same 100.
                    s.sortingOrder += 100;
                }

                SoundManager.instance.PlayEffect(SoundManager.instance.buttonClick);

                if (MainScript.isRunningForTheFirstTime)
                {
                    // During the first-run tutorial the sandwich may only be picked after the
                    // apple and red juice. Otherwise the drag ends at once.
                    if (MainScript.isSandWichDone == false && MainScript.isAppleDone && MainScript.isRedJuiceDone)
                    {
                        MainScript.instance.indicator[2].SetActive(false);

                        MainScript.instance.indicator[3].SetActive(true);
                    }
                    else
                    {
                        OnTouchEnded();
                    }
                }

            }


        }



    }





    //when you are moving the item
    void OnTouchMoved()
    {
        if (selectedItem != null)
        {
            location = myCamera.ScreenToWorldPoint(Input.mousePosition);
            location.z = 0;

            
            selectedItem.transform.position = location;
        }
    }

    //When you let go of the mouse
    void OnTouchEnded()
    {
        
        if (selectedItem != null)
        {
            bool check = false;
            for (int j = 0; j < arrayOfObjectsArea.Count; j++)
            {
               
                //we check if that game obbject contains a child that is not empty
                if (arrayOfObjectsArea[j].transform.childCount > 0)
                {

                    // bun 
                    PolygonCollider2D tempPoly = arrayOfObjectsArea[j].transform.GetChild(0).GetComponent<PolygonCollider2D>();

                    //check to see if the area where the entity are contains the entity
                    if (tempPoly.bounds.Contains(selectedItem.transform.position))
                    {

                        int arrayLength = tempPoly.transform.childCount;

                        for (int i = 0; i < arrayLength; i++)
                        {

                            // A plate that already holds an item with the same tag in any slot
                            // rejects this one, and the item is discarded.
                            if (tempPoly.transform.GetChild(i).childCount != 0 && tempPoly.transform.GetChild(i).GetChild(0).tag == selectedItem.tag)
                            {
                                Destroy(selectedItem);
                                selectedItem = null;
                                stop = false;
                                return;
                            }

                        }
                      

                        check = true;
                        //get the Y component of the position of the item
                        //assuming that i am 1 inch and i clicked near the below part of my head i should have a y above 1 
                        float tempYPosWhenAt1Inch = selectedItem.transform.position.y - tempPoly.transform.position.y;

                        //now we get a Y value between 2 and -2
                        //lets say that we get a Y value of 0.34 means that the item is near the middle 

                        //lets say that we get -0.30 that means that the item is placed lower than the middle

                        // we round the Y value to get a number that we can use to sort up and down
                        double R = System.Math.Round(tempYPosWhenAt1Inch, 2);
                        // The cast truncates, so 34.9999 becomes 34. Example: 0.347 above the
                        // plate rounds to 0.35, gives tempy 35, and the final order is the
                        // original plus 35.
                        int tempy = (int)(R * 100);
                        Debug.Log(tempy);

                      
                        SpriteRenderer[] tempSpriteRenderers = selectedItem.GetComponentsInChildren<SpriteRenderer>(true);
                        for (int i = 0; i < tempSpriteRenderers.Length; i++)
                        {
                            //load the previous sorting number 

                            tempSpriteRenderers[i].sortingOrder -= 100;

                            // Net change is 70 − tempy, so an item at −0.30 gets +100. Lower items
                            // draw in front of higher ones.
                            tempSpriteRenderers[i].sortingOrder += 70 - tempy;
                        }
                       

                        // Only the first three children are treated as slots, so every plate needs
                        // at least three.
                        int numberOfSlots = 3;
                        // If no free slot lies within 100 units, the item is dropped as outside
                        // every plate.
                        float smallestDistanceToUse = 100;
                        int indexOfUsedPoly = 0;
                        //get the distance to thepolyboxes that are inside the polygon aka 3
                        for (int i = 0; i < numberOfSlots; i++)
                        {
                            if (tempPoly.transform.GetChild(i).childCount == 0 && Vector3.Distance(selectedItem.transform.position, tempPoly.transform.GetChild(i).position) < smallestDistanceToUse)
                            {
                                smallestDistanceToUse = Vector3.Distance(selectedItem.transform.position, tempPoly.transform.GetChild(i).position);
                                indexOfUsedPoly = i;
                            }

                        }
                        if (smallestDistanceToUse == 100)
                        {
                            check = false;
                            break;
                        }

                        // Parenting fills the slot. Later drops read this in the same-tag and
                        // free-slot checks.
                        selectedItem.transform.parent = tempPoly.transform.GetChild(indexOfUsedPoly);
                        selectedItem.transform.position = tempPoly.transform.GetChild(indexOfUsedPoly).position;


                        if (MainScript.isRunningForTheFirstTime)
                        {
                            // Tutorial: hide hint 3, mark the sandwich done, show hint 5.
                            MainScript.instance.indicator[3].SetActive(false);


                            MainScript.isSandWichDone = true;
                            MainScript.instance.indicator[5].SetActive(true);
                        }

                       

                        // Only the first matching plate receives the item.
                        break;
                    }
                }


            }

            //if you didnt succeed in placing the object
            if (check == false)
            {
                // The item was dropped outside every plate, or on a full one. In the tutorial, hint 2
                // returns while the sandwich step is still pending.
                Destroy(selectedItem);

                if (MainScript.isRunningForTheFirstTime)
                {
                    MainScript.instance.indicator[3].SetActive(false);


                    if (MainScript.isSandWichDone == false && MainScript.isAppleDone && MainScript.isRedJuiceDone)
                    {
                       
                        MainScript.instance.indicator[2].SetActive(true);
                    }
                }
            }
            // Reset on every release so the next press can spawn again.
            selectedItem = null;
            stop = false;
        }


    }
}

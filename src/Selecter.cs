/*
 * Lets the player pick Mine-tagged units with left clicks and drag boxes, and tells each unit
 * through a Select broadcast whether it is chosen. A click on a Mine unit selects only that unit,
 * or adds it while Left Control is held; a click on anything else without Control deselects
 * everything. Every unpaused press also starts a drag, and the units inside its box replace the
 * selection every 10 frames until release.
 */
using UnityEngine;
using UnityEngine.UI;

public class Selecter : MonoBehaviour {
    public bool paused;
    private GameObject[] selectedUnits = new GameObject[0];
    private Rect box = new Rect();
    private Vector2 startPos;
    private bool dragging = false;
    public GUISkin skin;
    private int counter = 0;

    public void Pause(bool pause)
    {
        paused = pause;
    }
	// Update is called once per frame
	void Update () {
        if (Input.GetMouseButtonDown(0) && !paused)
        {
            RaycastHit hit;
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            if (Physics.Raycast(ray, out hit))
            {
                if (hit.transform.tag == "Mine")
                {
                    if (Input.GetKey(KeyCode.LeftControl))
                    {
                        // The array is copied into one that is one longer; there is no duplicate
                        // check, so Control-clicking a selected unit lists it twice.
                        GameObject[] temp = new GameObject[selectedUnits.Length + 1];
                        for (int i = 0; i < selectedUnits.Length; i++)
                        {
                            temp[i] = selectedUnits[i];
                        }
                        temp[selectedUnits.Length] = hit.transform.gameObject;
                        selectedUnits = temp;
                    }
                    else
                    {
                        Deactivate();
                        selectedUnits = new GameObject[] { hit.transform.gameObject };
                    }
                    hit.transform.gameObject.BroadcastMessage("Select", true);
                }
                else if (!Input.GetKey(KeyCode.LeftControl))
                {
                    Deactivate();
                    selectedUnits = new GameObject[0];
                }
            }
            // Even a plain click starts a drag, so holding the button for 10 frames runs a box
            // selection from the click point.
            startPos = Input.mousePosition;
            dragging = true;
        }
        if (dragging)
        {
            counter++;
            if (counter == 10)
            {
                UnitInsideDrag();
            }
            // The box is anchored at the mouse x and at the start y, flipped because GUI y runs
            // downward; widths can be negative. For example, start (100,300) and mouse (200,250)
            // give x 200, width -100 and height 50.
            box = new Rect(Input.mousePosition.x, Screen.height - startPos.y, startPos.x - Input.mousePosition.x, startPos.y - Input.mousePosition.y);
        }
        if (dragging && Input.GetMouseButtonUp(0))
        {
            dragging = false;
            box = new Rect();
            counter = 0;
        }
	}
    public void Deactivate()
    {
        for (int i = 0; i < selectedUnits.Length; i++)
        {
            selectedUnits[i].BroadcastMessage("Select", false);
        }
    }
    public void UnitInsideDrag()
    {
        // Rebuilds the selection from scratch: every Mine unit gets Select true or false,
        // depending on where its screen point lies.
        selectedUnits = new GameObject[0];
        GameObject[] units = GameObject.FindGameObjectsWithTag("Mine");
        for (int i = 0; i < units.Length; i++)
        {
            var camPos = Camera.main.WorldToScreenPoint(units[i].transform.position);
            // Bounds are strict on both axes, in either drag direction: a drag from (100,100) to
            // (300,200) takes a unit at (150,150) but not one on the edge at (100,150).
            if (((camPos.y > startPos.y && camPos.y < Input.mousePosition.y) || (camPos.y < startPos.y && camPos.y > Input.mousePosition.y))
                && ((camPos.x > startPos.x && camPos.x < Input.mousePosition.x) || (camPos.x < startPos.x && camPos.x > Input.mousePosition.x)))
            {
                GameObject[] temp = new GameObject[selectedUnits.Length + 1];
                for (int j = 0; j < selectedUnits.Length; j++)
                {
                    temp[j] = selectedUnits[j];
                }
                temp[selectedUnits.Length] = units[i];
                selectedUnits = temp;
                units[i].BroadcastMessage("Select", true);
            }
            else
            {
                units[i].BroadcastMessage("Select", false);
            }
        }
        // Resetting the counter repeats this check every 10 frames while the drag goes on.
        counter = 0;
    }
    void OnGUI()
    {
        GUI.skin = skin;
        GUI.Box(box, "");
    }
}

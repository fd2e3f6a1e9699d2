/*
 * Moves the scene object named SamplePanel one screen width to the left, or back to an x offset
 * derived from the screen and panel widths.
 */
using UnityEngine;

public class SamplePanelController : MonoBehaviour{
    //SamplePanel hide
    public void HidePanel()
    {
        GameObject.Find("SamplePanel").GetComponent<RectTransform>().localPosition = new Vector2(-Screen.width, 0);
    }
    //SamplePanel return
    public void ReturnPanel()
    {
        // For example, screen 800 and panel 200 give -400 + 100, so x = -300.
        GameObject.Find("SamplePanel").GetComponent<RectTransform>().localPosition = new Vector2(-Screen.width/2 + GameObject.Find("SamplePanel").GetComponent<RectTransform>().rect.width/2, 0);
    }
}

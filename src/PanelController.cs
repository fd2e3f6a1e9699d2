/*
 * Moves the scene object named InstrumentPanel sideways by setting its local position, either one
 * screen width to the right or to a computed x offset.
 */
using UnityEngine;

public class PanelController : MonoBehaviour{
    //InstrumentPanel hide
    public void HidePanel()
    {
        GameObject.Find("InstrumentPanel").GetComponent<RectTransform>().localPosition = new Vector2(Screen.width, 0);
    }
    //InstrumentPanel return
    public void ReturnPanel()
    {
        // Half the screen width minus half the panel width, e.g. screen 800 and panel 200 give x =
        // 300.
        GameObject.Find("InstrumentPanel").GetComponent<RectTransform>().localPosition = new Vector2(Screen.width / 2 - GameObject.Find("InstrumentPanel").GetComponent<RectTransform>().rect.width / 2, 0);
    }
}

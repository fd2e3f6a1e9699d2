/*
 * Moves the scene object named RulesPanel far to the left, or back to its parent's origin.
 */
using UnityEngine;

public class RulesPanelController : MonoBehaviour{
    //RulesPanel hide
    public void HidePanel()
    {
        // For example, a screen 800 pixels wide gives x = -4000.
        GameObject.Find("RulesPanel").GetComponent<RectTransform>().localPosition = new Vector2(-5*Screen.width, 0);
    }
    //RulesPanel return
    public void ReturnPanel()
    {
        GameObject.Find("RulesPanel").GetComponent<RectTransform>().localPosition = new Vector2(0,0);
    }
}

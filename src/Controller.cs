/*
 * Button handlers that switch the shared Painter's tool by writing a text state, or forward clear,
 * start and rules requests to it.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Контроллер для прорисовки мыши. 
/// </summary>
public class Controller : MonoBehaviour
{
    private Painter painter;

    public void Start()
    {
        // Painter is found once, on the object named "Main Camera"; every handler below assumes
        // this lookup succeeded.
        painter = GameObject.Find("Main Camera").GetComponent<Painter>();
    }

    public void PencilClick()
    {
        // These state strings must match exactly the ones MouseHelper compares, or its tool
        // actions won't fire.
        painter.state = "Рисуем кривую";
    }

    public void LineClick()
    {
        painter.state = "Рисуем линию";
    }

    public void RubberClick()
    {
        painter.state = "Удаляем";
    }

    public void RedColorClick()
    {
        painter.state = "Красим в красный";
    }

    public void BlueColorClick()
    {
        painter.state = "Красим в синий";
    }

    public void GreenColorClick()
    {
        painter.state = "Красим в зелёный";
    }

    public void PurpleColorClick()
    {
        painter.state = "Красим в фиолетовый";
    }

    public void ClearClick()
    {
        painter.ClearCamera();
    }

    public void BeginClick()
    {
        painter.StartGame();
    }

    public void RulesClick()
    {
        painter.ShowRules();
    }
}

using UnityEngine;

/// <summary>
/// Контроллер для работы с панелью завершения игры. 
/// </summary>
public class GameOverController : MonoBehaviour
{
  public void HidePanel()
  {
    // Shifting by one screen width moves the panel out of view without deactivating it.
    GameObject.Find("GameOverPanel").GetComponent<RectTransform>().localPosition = new Vector2(Screen.width, 0);
  }

  public void ReturnPanel()
  {
    GameObject.Find("GameOverPanel").GetComponent<RectTransform>().localPosition = new Vector2(0, 0);
  }
}

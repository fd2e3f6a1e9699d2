/*
 * Moves a trigger object with the cursor and, each frame, turns the Painter's text state and the
 * left button into a tag on itself. The trigger callbacks read that tag to erase, recolour or
 * remember overlapped objects. During the turn states they remove one line per press and pass the
 * turn by writing painter.state back. The cut flag ties one removal to one press.
 */
using UnityEngine;

/// <summary>
/// Контроллер для работы с мышью.
/// </summary>
public class MouseHelper : MonoBehaviour
{
    private Painter painter;
    public GameObject helper;
    /// <summary>
    /// Set after a turn removal and cleared in Update only while the button is up, so holding the
    /// button removes one line.
    /// </summary>
    private bool cut;

    private void Start()
    {
        // Starting untagged keeps the trigger callbacks from acting before the first Update sets a
        // real tag.
        gameObject.tag = "Untagged";
        painter = GameObject.Find("Main Camera").GetComponent<Painter>();
    }

    private void Update()
    {
        var position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        // z is forced to 0 so the collider stays in the drawing plane.
        gameObject.transform.position = new Vector3(position.x, position.y, 0);
        if (!Input.GetMouseButton(0))
        {
            cut = false;
        }
        if (Input.GetMouseButton(0) || Input.GetMouseButtonDown(0))
        {
            if (painter.state == "Удаляем")
            {
                // Returning early keeps the later branches from overwriting the eraser tag.
                gameObject.tag = "Mouse";
                return;
            }
        }

        if (painter.state == "Рисуем линию" || painter.state == "Рисуем кривую")
        {
            // Drawing modes tag Curve even with the button up, so helper tracks overlaps before a
            // press.
            gameObject.tag = "Curve";
        }
        else if((Input.GetMouseButton(0) || Input.GetMouseButtonDown(0)) && painter.state == "Красим в красный")
        {
                gameObject.tag = "Red";
        }
        else if ((Input.GetMouseButton(0) || Input.GetMouseButtonDown(0)) && painter.state == "Красим в синий")
        {
            gameObject.tag = "Blue";
        }
        else if ((Input.GetMouseButton(0) || Input.GetMouseButtonDown(0)) && painter.state == "Красим в зелёный")
        {
            gameObject.tag = "Green";
        }
        else if ((Input.GetMouseButton(0) || Input.GetMouseButtonDown(0)) && painter.state == "Красим в фиолетовый")
        {
            gameObject.tag = "Purple";
        }
        else
        {
            // Covers colour modes with the button up and the turn states, where tag checks in
            // OnTriggerStay2D must not match.
            gameObject.tag = "Untagged";
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        // Cleared when any collider leaves, even if another one still overlaps.
        helper = null;
    }

    /// <summary>
    /// Runs every physics frame while overlapping, so the branch order matters: eraser first, then
    /// turn removal, then tool actions. A turn removal destroys one line a press and hands the turn
    /// over in the same frame.
    /// </summary>
    private void OnTriggerStay2D(Collider2D collision)
    {
        if (gameObject.tag == "Mouse" && collision.gameObject.tag == "Untagged")
        {
            // The eraser removes only Untagged objects; lines tagged RedLine, BlueLine or
            // GreenLine survive it.
            Destroy(collision.gameObject);
        }
        else if (!cut && painter.state == "Ход красного" && Input.GetMouseButton(0) && (collision.gameObject.tag == "RedLine" || 
            collision.gameObject.tag == "GreenLine"))
        {
            // On red's turn, red or green lines can be cut; green lines are open to both turns.
            Destroy(collision.gameObject);
            painter.state = "Ход синего";
            cut = true;
        }
        else if (!cut && painter.state == "Ход синего" && Input.GetMouseButton(0) && (collision.gameObject.tag == "BlueLine" || 
            collision.gameObject.tag == "GreenLine"))
        {
            Destroy(collision.gameObject);
            painter.state = "Ход красного";
            cut = true;
        }
        else if (gameObject.tag == "Curve")
        {
            helper = collision.gameObject;
        }
        else if (gameObject.tag == "Red")
        {
            // Assumes the overlapped object has a LineRenderer.
            var line = collision.gameObject.GetComponent<LineRenderer>();
            line.startColor = Color.red;
            line.endColor = Color.red;
        }
        else if (gameObject.tag == "Blue")
        {
            var line = collision.gameObject.GetComponent<LineRenderer>();
            line.startColor = Color.blue;
            line.endColor = Color.blue;
        }
        else if (gameObject.tag == "Green")
        {
            var line = collision.gameObject.GetComponent<LineRenderer>();
            // RGB given on a 0–255 scale and divided by 255, e.g. 210/255 ≈ 0.82.
            line.startColor = new Color(13 / 255f, 210 / 255f, 68 / 255f);
            line.endColor = new Color(13 / 255f, 210 / 255f, 68 / 255f);
        }
        else if (gameObject.tag == "Purple")
        {
            var line = collision.gameObject.GetComponent<LineRenderer>();
            line.startColor = new Color(150 / 255f, 0, 192 / 255f);
            line.endColor = new Color(150 / 255f, 0, 192 / 255f);
        }
    }
}

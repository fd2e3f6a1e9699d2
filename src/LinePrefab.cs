using UnityEngine;

/// <summary>
/// Контроллер для работы с префабом линии.
/// </summary>
public class LinePrefab : MonoBehaviour
{
}

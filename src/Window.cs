using UnityEngine;

/// <summary>
/// Base of the game's UI windows.
/// </summary>
public class Window : MonoBehaviour
{
}

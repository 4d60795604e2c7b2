using UnityEngine;

/// <summary>
/// Level editor of the play page; it has nothing to do in play mode.
/// </summary>
public class EditorManager : MonoBehaviour
{
}

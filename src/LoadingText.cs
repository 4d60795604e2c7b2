using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Label of a loading cover.
/// </summary>
[RequireComponent(typeof(Text))]
public class LoadingText : MonoBehaviour
{
    public string Message
    {
        get { return GetComponent<Text>().text; }
        set { GetComponent<Text>().text = value; }
    }
}

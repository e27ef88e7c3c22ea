using UnityEngine;

/// <summary>
/// Holds a subject, body and avatar set in the Inspector. It does nothing per frame.
/// </summary>
public class ButtonDetails : MonoBehaviour
{
    public string Subject;

    [TextArea]
    public string Body;

    public Texture Avatar;

    public bool TriggersGameStart;

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}

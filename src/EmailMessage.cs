/*
 * Holds inspector-set data for one message; the class has no methods, so other components must
 * read these fields.
 */
using UnityEngine;

public class EmailMessage : MonoBehaviour
{
    public enum EmailAvatar
    {
        GenericEmployee,
        Alfred,
        Katie,
        Hayley
    }

    public string Subject;

    [TextArea]
    public string Body;

    public EmailAvatar Avatar;

    public bool Scheduled;

    public float TimerRemaining;
    public float PlusOrMinusSeconds;

    public bool TriggersGameStart;
}

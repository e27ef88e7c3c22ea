/*
 * Feeds email messages to the HUD inbox from two sources, both found among this object's child
 * EmailMessage components. Scheduled messages are released as the HUD mission countdown drops
 * below each message's jittered time, with the largest time first. Unscheduled messages are
 * shuffled once and released one at a time at random intervals, but only after the HUD game timer
 * has started. Each message is handed to HUDScript.NewMessage once and then removed from its list.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

namespace UntitledTankGame
{
    public class EmailManager : MonoBehaviour
    {
        public HUDScript HUDScript;

        private List<EmailMessage> UnscheduledMessages = new List<EmailMessage>();
        private List<EmailMessage> MasterSchedule = new List<EmailMessage>();

        public float MinIntervalUnscheduledMessages = 5.0f;
        public float MaxIntervalUnscheduledMessages = 15.0f;

        private float TimeUntilNextUnscheduledMessage;

        void Start()
        {
            foreach (var child in new List<EmailMessage>(GetComponentsInChildren<EmailMessage>()))
            {
                if (child.Scheduled)
                {
                    // Jitters each scheduled time by up to PlusOrMinusSeconds either way, so a
                    // time of 120 with 10 lands anywhere from 110 to 130; the value is written
                    // into the child component itself.
                    child.TimerRemaining += UnityEngine.Random.Range(-child.PlusOrMinusSeconds, child.PlusOrMinusSeconds);
                    MasterSchedule.Add(child);
                }
                else
                {
                    UnscheduledMessages.Add(child);
                }
            }

            // Sorts in descending order because the mission timer counts down, so the largest
            // remaining time is reached first. Only index 0 is checked each step, which is why
            // this order is what holds later messages back.
            MasterSchedule.Sort((a, b) => b.TimerRemaining.CompareTo(a.TimerRemaining));
            // Shuffles by ordering on a random key drawn for each message.
            UnscheduledMessages = UnscheduledMessages.OrderBy(m => UnityEngine.Random.Range(0f, 1f)).ToList();

            TimeUntilNextUnscheduledMessage = UnityEngine.Random.Range(MinIntervalUnscheduledMessages, MaxIntervalUnscheduledMessages);
        }

        private void FixedUpdate()
        {
            float missionTimeRemaining = HUDScript.MissionTimerRemaining;
            if (MasterSchedule.Count > 0)
            {
                EmailMessage nextMessage = MasterSchedule[0];
                // Fires once the countdown has fallen below the message's time, and sends at most
                // one scheduled message per physics step. A time above the full mission length
                // goes out at once, even before the timer starts.
                if (nextMessage.TimerRemaining > missionTimeRemaining)
                {
                    HUDScript.NewMessage(nextMessage);
                    MasterSchedule.RemoveAt(0);
                }
            }

            if (HUDScript.GameTimerStarted && UnscheduledMessages.Count > 0)
            {
                // The gap between unscheduled messages only shrinks while the game timer runs.
                TimeUntilNextUnscheduledMessage -= Time.deltaTime;
                if (TimeUntilNextUnscheduledMessage < 0.0f)
                {
                    EmailMessage nextMessage = UnscheduledMessages[0];
                    HUDScript.NewMessage(nextMessage);
                    UnscheduledMessages.RemoveAt(0);

                    TimeUntilNextUnscheduledMessage = UnityEngine.Random.Range(MinIntervalUnscheduledMessages, MaxIntervalUnscheduledMessages);
                }
            }
        }

        public class OldScheduleMessage
        {
            public OldEmailMessage Message;
            public float TimerRemaining;
            public float PlusOrMinusSeconds;
            public bool StartsGame;
        }

        public enum OldEmailAvatar
        {
            GenericEmployee,
            Alfred,
            Katie,
            Hayley
        }

        public struct OldEmailMessage
        {
            private string Subject;
            [TextArea]
            private string Body;
            private OldEmailAvatar Avatar;
        }
    }
}

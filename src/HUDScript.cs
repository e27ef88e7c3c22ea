/*
 * Runs the in-game HUD: the player health bar, the mission countdown and an email inbox of five
 * button slots. NewMessage queues messages, and each physics step moves at most one queued message
 * into the first free slot by copying its text and avatar onto that button's ButtonDetails.
 * Clicking a filled slot shows its message in the email panel for ten seconds, frees the slot and
 * shifts the filled slots below it up one place. A message flagged TriggersGameStart starts the
 * countdown, which EmailManager reads and which calls the target's OnLose once it reaches zero.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

namespace UntitledTankGame
{
    public class HUDScript : MonoBehaviour
    {
        public TankController PlayerTank;

        public Texture AlfredAvatar;
        public Texture KatieAvatar;
        public Texture HayleyAvatar;
        public Texture GenericEmployeeAvatar;
        public Texture2D CursorReticle;

        /// <summary>
        /// Seconds left before the open email panel is hidden; zero or less means no hide is
        /// pending.
        /// </summary>
        private float EmailDisplayTimer = 0.0f;

        private List<EmailMessage> EmailQueue = new List<EmailMessage>();
        public bool GameTimerStarted { get; private set; }
        /// <summary>
        /// Seconds left, counted down from MissonTimer once GameTimerStarted is set; it keeps
        /// falling below zero.
        /// </summary>
        public float MissionTimerRemaining { get; private set; }


        public Component EmailPanel;
        public Text EmailSubject;
        public Text EmailBody;
        public RawImage EmailAvatar;
        /// <summary>
        /// Inbox slots, top first. The code indexes slots 0 to 4, so at least five are needed, and
        /// a slot counts as free when it is not interactable.
        /// </summary>
        public UnityEngine.UI.Button[] Buttons;

        /// <summary>
        /// Stays null when no HealthBarForeground is assigned, which makes UpdateHealth do nothing.
        /// </summary>
        private RawImage HealthBarImage;

        public GameObject HealthBarForeground;

        public int MissonTimer;
        public Text MissonTimerText;

        void Start()
        {
            MissionTimerRemaining = MissonTimer;

            if (HealthBarForeground == null)
            {
                return;
            }

            HealthBarImage = HealthBarForeground.GetComponent<RawImage>();
            UpdateHealth();
        }

        private void FixedUpdate()
        {
            if (GameTimerStarted)
            {
                UpdateTimer();
            }

            UpdateHealth();
            UpdateEmailDisplay();
            UpdateInbox();
        }

        private void UpdateEmailDisplay()
        {
            if (EmailDisplayTimer > 0.0f)
            {
                EmailDisplayTimer -= Time.deltaTime;
                if (EmailDisplayTimer <= 0.0f)
                {
                    HideEmailMessage();
                }
            }
        }

        private void UpdateInbox()
        {
            if (EmailQueue.Count >= 1)
            {
                var nextEmail = EmailQueue[0];
                // Scans slots in order, so the message takes the topmost free slot; if all five
                // are filled, it stays queued and is retried on the next step.
                for (int i = 0; i < 5; i++)
                {
                    var button = Buttons[i];
                    // if button is not interactable, found an empty spot, updateButton
                    if (!button.interactable)
                    {
                        // This ButtonDetails only carries values; updateButton copies them field
                        // by field onto the component on the chosen button.
                        var rawButtonDetails = new ButtonDetails();
                        rawButtonDetails.Subject = nextEmail.Subject;
                        rawButtonDetails.Body = nextEmail.Body;
                        rawButtonDetails.TriggersGameStart = nextEmail.TriggersGameStart;
                        // Maps the avatar enum to a texture, and any unlisted value falls back to
                        // the generic employee texture.
                        switch (nextEmail.Avatar)
                        {
                            case EmailMessage.EmailAvatar.Alfred:
                                rawButtonDetails.Avatar = AlfredAvatar;
                                break;
                            case EmailMessage.EmailAvatar.Katie:
                                rawButtonDetails.Avatar = KatieAvatar;
                                break;
                            case EmailMessage.EmailAvatar.Hayley:
                                rawButtonDetails.Avatar = HayleyAvatar;
                                break;
                            case EmailMessage.EmailAvatar.GenericEmployee:
                            default:
                                rawButtonDetails.Avatar = GenericEmployeeAvatar;
                                break;
                        }

                        updateButton(button, rawButtonDetails);
                        EmailQueue.RemoveAt(0);
                        break;
                    }
                }
            }
        }
        private void UpdateHealth()
        {
            if (HealthBarImage == null)
            {
                return;
            }

            // The ratio is clamped to 0..1, so 45 of 60 health gives 0.75, and health above max or
            // below zero still stays in range.
            float percent = Mathf.Clamp((float)PlayerTank.CurrentHealth / PlayerTank.MaxHealth, 0.0f, 1.0f);
            HealthBarImage.material.SetFloat("_HealthPercent", percent);
        }

        public void StartGameTimer()
        {
            this.GameTimerStarted = true;
        }

        private void UpdateTimer()
        {
            this.MissionTimerRemaining -= Time.deltaTime;
            // For example, 125.7 seconds left gives 2 minutes and 5.7 seconds.
            int minutes = (int)(MissionTimerRemaining) / 60; // cast to int will truncate the decimals

            float seconds = MissionTimerRemaining - (60 * minutes);


            // This runs on every step while the timer is started, so once time is up OnLose is
            // called on each step.
            if (MissionTimerRemaining <= 0.0f)
            {
                // LOSE
                EnemyManager.Instance.Target.OnLose();
            }

            // Above ten seconds the text reads as minutes and seconds, such as 02:05. Below that
            // it shows bare seconds, with more decimals the nearer it gets to zero: 3 decimals
            // down to 7.2, then 4, 6 and 8, and 10 below 2.6.
            if (minutes > 0 || seconds > 10.0)
            {
                // The (int) cast truncates, so 5.7 seconds shows as 05.
                MissonTimerText.text = String.Format("{0:D2}:", minutes) + ((int)seconds).ToString("00");
            }
            else if (seconds > 7.2)
            {
                MissonTimerText.text = String.Format("{0:F3}", seconds);
            }
            else if (seconds > 4.8)
            {
                MissonTimerText.text = String.Format("{0:F4}", seconds);
            }
            else if (seconds > 3.3)
            {
                MissonTimerText.text = String.Format("{0:F6}", seconds);
            }
            else if (seconds > 2.6)
            {
                MissonTimerText.text = String.Format("{0:F8}", seconds);
            }
            else
            {
                MissonTimerText.text = String.Format("{0:F10}", seconds);
            }
        }

        private void ShowEmailMessage(ButtonDetails bd)
        {
            this.EmailSubject.text = bd.Subject;
            this.EmailBody.text = bd.Body;
            this.EmailAvatar.texture = bd.Avatar;
            // Opening a flagged message starts the countdown. Later flagged messages change
            // nothing, because the flag is only ever set to true.
            if (bd.TriggersGameStart)
                StartGameTimer();
            // The panel is shown at scale 1 and hidden at scale 0 in HideEmailMessage; its object
            // is never deactivated here.
            this.EmailPanel.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            // Reopening any message restarts the ten-second display.
            EmailDisplayTimer = 10.0f;
        }
        private void HideEmailMessage()
        {
            this.EmailPanel.transform.localScale = new Vector3(0.0f, 0.0f, 0.0f);
        }

        private ButtonDetails getButtonDetails(int button)
        {
            return Buttons[button].GetComponent<ButtonDetails>();
        }

        /// <summary>
        /// Copies the details onto this button's own ButtonDetails, sets the label to the subject
        /// and marks the slot filled. The details may belong to another slot, which is how
        /// promoteButton moves messages.
        /// </summary>
        private void updateButton(UnityEngine.UI.Button b, ButtonDetails details)
        {
            var oldDetails = b.GetComponent<ButtonDetails>();

            b.GetComponentInChildren<UnityEngine.UI.Text>().text = details.Subject;
            oldDetails.Subject = details.Subject;
            oldDetails.Body = details.Body;
            oldDetails.Avatar = details.Avatar;
            oldDetails.TriggersGameStart = details.TriggersGameStart;
            b.interactable = true;
        }

        /// <summary>
        /// Moves the message in this slot up into the slot above, frees this slot and recurses to
        /// the next one, stopping at the first empty slot or after slot 4. For example, clicking
        /// slot 1 with slots 0 to 3 filled moves 2 into 1 and 3 into 2, leaving 3 free.
        /// </summary>
        private void promoteButton(int button)
        {
            // Slot 0 has nothing above it to move into, and 4 is the last slot.
            if (button < 1 || button > 4)
            {
                return;
            }
            var b = Buttons[button];
            if (b.interactable)
            {
                var bd = b.GetComponent<ButtonDetails>();
                var b2 = Buttons[button - 1];
                updateButton(b2, bd);
                b.interactable = false;
                if (button != 4)
                {
                    promoteButton(button + 1);
                }
            }
        }

        private void processButtonClick(int button)
        {
            var b = Buttons[button];
            if (b.interactable)
            {
                // The details are shown before promotion runs, because promoting into this slot
                // overwrites its ButtonDetails.
                ShowEmailMessage(getButtonDetails(button));
                b.interactable = false;
                if (button != 4)
                {
                    promoteButton(button + 1);
                }
            }
        }

        public void Button0Clicked()
        {
            processButtonClick(0);
        }

        public void Button1Clicked()
        {
            processButtonClick(1);
        }

        public void Button2Clicked()
        {
            processButtonClick(2);
        }

        public void Button3Clicked()
        {
            processButtonClick(3);
        }

        public void Button4Clicked()
        {
            processButtonClick(4);
        }

        /// <summary>
        /// Only queues the message; UpdateInbox places it into a slot on a later physics step.
        /// </summary>
        public void NewMessage(EmailMessage em)
        {
            EmailQueue.Add(em);
        }

        /// <summary>
        /// Default visible state
        /// </summary>
        public void MousePointerNeeded()
        {
            // A null texture restores the system default cursor.
            Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
        }

        /// <summary>
        /// Game instantiated state
        /// </summary>
        public void MouseReticleNeeded()
        {
            // Puts the hotspot at the texture centre, so a 32 by 32 reticle clicks at (16, 16).
            Cursor.SetCursor(CursorReticle, new Vector2(CursorReticle.width / 2, CursorReticle.height / 2), CursorMode.Auto);
        }

    }
}

/*
 * Tests for the in-game HUD. Each test starts from the game scene through Play and advances
 * simulated time with EngineHost. They cover the health bar's shader value, how clicking the first
 * mail starts the mission timer, and the timer's format as it runs out. They also cover the
 * five-button inbox, the email panel's ten-second display, and when unscheduled and scheduled mail
 * arrives. Inbox is the shared view of the inbox that most tests compare against.
 */
namespace UntitledTankGame.Tests
{
    using System.Linq;
    using System.Text.RegularExpressions;
    using UnityEngine;
    using UnityEngine.UI;
    using Xunit;

    public class HudTests
    {
        /// <summary>
        /// Maps each inbox button to its ButtonDetails subject, or to null when the button is not
        /// interactable, so an empty slot compares equal to a null entry; the array has one entry
        /// per hud.Buttons element, five in these tests.
        /// </summary>
        private static string[] Inbox(HUDScript hud) => hud.Buttons.Select(b => b.interactable ? b.GetComponent<ButtonDetails>().Subject : null).ToArray();

        [Fact]
        public void HudShowsTheTanksHealthAndCountsDownOnceStarted()
        {
            var tank = Play.Game();
            var hud = Play.One<HUDScript>();
            var bar = hud.HealthBarForeground.GetComponent<RawImage>().material;
            // Before any damage the shader's _HealthPercent reads 0.3; a 10-point hit moves it to
            // 0.2, compared to three decimals.
            Assert.Equal(0.3f, bar.GetFloat("_HealthPercent"), 3);
            tank.DoDamage(10);
            // A second of run time passes before the material is read again, so the HUD has frames
            // in which to apply the new health.
            EngineHost.Run(1);
            Assert.Equal(0.2f, bar.GetFloat("_HealthPercent"), 3);
            Assert.False(hud.GameTimerStarted);
            Play.Pointer("Button0", "click");
            EngineHost.Run(1);
            // One second after the first mail is clicked, the countdown reads 04:59 in mm:ss form.
            Assert.Equal("04:59", hud.MissonTimerText.text);
        }

        [Fact]
        public void TimerShowsMoreDecimalsAsItRunsOutThenTheTankLoses()
        {
            Play.Load("Game Scene");
            var hud = Play.One<HUDScript>();
            // A 12-second mission, set before the timer starts, keeps the whole run down to zero
            // inside one short loop.
            hud.MissonTimer = 12;
            EngineHost.Run(2 * EngineHost.FrameTime);
            Play.Pointer("Button0", "click");
            while (hud.MissionTimerRemaining > 0)
            {
                EngineHost.Step();
                double seconds = hud.MissionTimerRemaining;
                // Above 10 seconds the text must be mm:ss; at or below that, a number whose
                // decimal count grows as time runs out: 3 above 7.2, 4 above 4.8, 6 above 3.3, 8
                // above 2.6, else 10. For example, 5.0 seconds remaining must show four decimals.
                // The optional minus sign admits a value that steps just below zero.
                var format = seconds > 10 ? @"^\d\d:\d\d$" : @"^-?\d+\.\d{" + (seconds > 7.2 ? 3 : seconds > 4.8 ? 4 : seconds > 3.3 ? 6 : seconds > 2.6 ? 8 : 10) + "}$";
                Assert.Matches(format, hud.MissonTimerText.text);
            }

            // Once the timer reaches zero, the tank's end text shows a loss.
            Assert.Equal("You LOSE!", hud.PlayerTank.EndCondition.text);
        }

        [Fact]
        public void ClickingMailShowsItForTenSecondsAndTheFirstStartsTheTimer()
        {
            Play.Game();
            var hud = Play.One<HUDScript>();
            Assert.Equal("Welcome aboard", hud.Buttons[0].GetComponentInChildren<Text>().text);
            Play.Pointer("Button0", "click");
            Assert.True(hud.GameTimerStarted);
            Assert.Equal("Welcome aboard", hud.EmailSubject.text);
            Assert.StartsWith("Hold the ring", hud.EmailBody.text);
            // The first mail uses the AlfredAvatar texture and opens the panel at full x scale.
            Assert.Same(hud.AlfredAvatar, hud.EmailAvatar.texture);
            Assert.Equal(1, hud.EmailPanel.transform.localScale.x);
            // The opened mail leaves the inbox, so all five slots are empty.
            Assert.Equal(new string[5], Inbox(hud));
            EngineHost.Run(10.1f);
            Assert.Equal(0, hud.EmailPanel.transform.localScale.x);
        }

        [Fact]
        public void UnscheduledMailWaitsForTheTimerThenComesEvery5To15Seconds()
        {
            Play.Game();
            // Disabling EnemyManager keeps enemies out of the scene during the long timed runs
            // below.
            EnemyManager.Instance.enabled = false;
            var hud = Play.One<HUDScript>();
            var unscheduled = Play.All<EmailMessage>().Where(m => !m.Scheduled).Select(m => m.Subject).ToList();
            // Sixteen seconds with the timer stopped, longer than the 15-second upper gap, bring
            // nothing beyond the welcome mail.
            EngineHost.Run(16);
            Assert.Equal(new[] { "Welcome aboard", null, null, null, null }, Inbox(hud));
            Play.Pointer("Button0", "click");
            // Under five seconds after the click no new mail has arrived; by 15.1 seconds one
            // unscheduled subject fills the first slot.
            EngineHost.Run(4.9f);
            Assert.Equal(new string[5], Inbox(hud));
            EngineHost.Run(10.2f);
            Assert.Contains(Inbox(hud)[0], unscheduled);
        }

        [Fact]
        public void MailFillsAllFiveButtonsAndMovesUpAfterAClick()
        {
            Play.Game();
            var hud = Play.One<HUDScript>();
            // Every unscheduled message plus the last scheduled one go straight through
            // NewMessage, and the test expects all five slots to be filled.
            foreach (var message in Play.All<EmailMessage>().Where(m => !m.Scheduled).Append(Play.All<EmailMessage>().Last(m => m.Scheduled)))
            {
                hud.NewMessage(message);
            }

            EngineHost.Run(0.1f);
            var inbox = Inbox(hud);
            Assert.All(inbox, Assert.NotNull);
            Play.Pointer("Button1", "click");
            Assert.Equal(inbox[1], hud.EmailSubject.text);
            // Opening the second slot removes it and shifts the later subjects up by one, leaving
            // the last slot empty.
            Assert.Equal(new[] { inbox[0], inbox[2], inbox[3], inbox[4], null }, Inbox(hud));
        }

        [Fact]
        public void ScheduledMailArrivesAsTheMissionTimePassesIt()
        {
            Play.Game();
            EnemyManager.Instance.enabled = false;
            var hud = Play.One<HUDScript>();
            var report = Play.All<EmailMessage>().Single(m => m.Subject == "Status report");
            Play.Pointer("Button0", "click");
            // Steps frame by frame until the report appears, with a cap of 2000 frames so a
            // failing run still ends.
            for (int frame = 0; frame < 2000 && !Inbox(hud).Contains(report.Subject); frame++)
            {
                EngineHost.Step();
            }

            // The report must land no more than 0.1 seconds after the timer passes its
            // TimerRemaining; a value of 120 would need 119.9 to 120 remaining.
            Assert.InRange(hud.MissionTimerRemaining, report.TimerRemaining - 0.1f, report.TimerRemaining);
        }
    }
}

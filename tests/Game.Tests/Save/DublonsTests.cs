/*
 * Checks the dublon balance driven by signals: adding, charging with "enough" and "short"
 * callbacks, the not-enough popup, and delayed charges that take the amount only when the passed
 * done action runs. Balance also checks that the saved player record always matches the live
 * count.
 */
using System;
using System.Collections.Generic;
using Acme.Cloud.DataService.Interfaces;
using Acme.Gui.Controllers;
using Dublons.Signals;
using Save.Models;
using Xunit;

namespace Game.Tests.Save
{
    public class DublonsTests : SceneTest
    {
        private int Balance()
        {
            // The live count and the "Player" record in the data service must agree after every
            // change.
            Assert.Equal(Dublons, Get<IDataService>().GetObject<PlayerJson>("Player").Dublon);
            return Dublons;
        }

        [Fact]
        public void AddChargeRefuseWithPopupAndChargeLate()
        {
            StartScene();
            var signals = Get<DublonSignals>();
            var windows = Get<WindowsController>();
            signals.DublonAdd.Fire(50);
            // The balance starts at 150, so adding 50 gives 200.
            Assert.Equal(200, Balance());

            var answers = new List<string>();
            signals.DublonSubtract.Fire(120, () => answers.Add("enough"), () => answers.Add("short"));
            // 200 − 120 = 80 runs the "enough" callback and leaves the HUD as the current window.
            Assert.Equal(80, Balance());
            Assert.Equal("IHud", windows.Current);

            // 100 is more than 80, so "short" runs, the balance stays put and the NotEnoughDublons
            // popup opens with a single action.
            signals.DublonSubtract.Fire(100, () => answers.Add("enough"), () => answers.Add("short"));
            Assert.Equal(new[] { "enough", "short" }, answers);
            Assert.Equal(80, Balance());
            Assert.Equal("YesNoPopupManager", windows.Current);
            var popup = (KeyValuePair<string, Action[]>)windows.LastParam;
            Assert.Equal("NotEnoughDublons", popup.Key);
            Assert.Single(popup.Value);

            Action charge = null;
            // The delayed charge of 30 only hands over a done action; meanwhile 10 is added (90),
            // and invoking it takes 30 to leave 60 and runs the "yes" callback.
            signals.DublonDelayedSubtract.Fire(30, done => charge = done, () => answers.Add("yes"));
            Assert.Equal(80, Balance());
            signals.DublonAdd.Fire(10);
            charge();
            Assert.Equal(60, Balance());
            Assert.Equal("yes", answers[2]);

            // 70 is more than 60, so the request delegate is not called and no answer is added;
            // OpenWindows reports 3 and the balance stays at 60.
            signals.DublonDelayedSubtract.Fire(70, done => answers.Add("asked"), () => { });
            Assert.Equal(3, answers.Count);
            Assert.Equal(3, windows.OpenWindows());
            Assert.Equal(60, Balance());
        }
    }
}

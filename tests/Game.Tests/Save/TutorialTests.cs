/*
 * Scene test of the first tutorial steps on a first launch, and of a second launch where the
 * tutorial does not start. Shown returns the HUD message text while its text object is active, and
 * null otherwise. Active finds the tutorial element with that uid among inactive objects too, and
 * reports whether its object is active.
 */
using Quests;
using Survival.Signals;
using Survival.Views.Panels;
using Tutorial;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.Save
{
    public class TutorialTests : SceneTest
    {
        private static string Shown()
        {
            var text = Object.FindObjectOfType<UIHudTextMessage>().GetComponentInChildren<Text>(true);
            return text.gameObject.activeSelf ? text.text : null;
        }

        private static bool Active(string uid)
        {
            var elements = Object.FindObjectsOfType<UITutorialElement>(true);
            // Array.Find gives null when no element has the uid, so an unknown uid ends in a null
            // reference.
            return System.Array.Find(elements, e => e.Uid == uid).gameObject.activeSelf;
        }

        [Fact]
        public void FirstLaunchWalksTheStepsAndSecondLaunchDoesNotStart()
        {
            StartScene();
            Assert.True(UITutorialView.IsStart);
            Assert.True(Active("Look"));
            Assert.Equal("Look around: drag on the right of the screen", Shown());
            Assert.Equal("Tutorial01_Look", Get<TutorialManager>().CurrentTutorialName());

            // The Look step finishes by itself within 0.6 s and hands over to HookDrop.
            Engine.Run(0.6f);
            Assert.False(Active("Look"));
            Assert.True(Active("HookDrop"));
            Assert.Equal("Hold the action button and release it to throw the hook", Shown());
            Assert.Equal("Tutorial02_HookDrop", Get<TutorialManager>().CurrentTutorialName());

            var stepDone = Get<TutorialStepDone>();
            // A later step reported out of order leaves HookDrop showing, and only HookDrop itself
            // moves the tutorial on.
            stepDone.Fire("HookPull");
            Assert.True(Active("HookDrop"));
            stepDone.Fire("HookDrop");
            Assert.True(Active("HookPull"));
            Assert.Equal("Press the action button to pull the hook back", Shown());
            Engine.Quit();

            StartScene();
            // The second start over the same save shows no tutorial element, no message and no
            // tutorial image.
            Engine.Run(1);
            Assert.False(UITutorialView.IsStart);
            Assert.False(Active("Look"));
            Assert.Null(Shown());
            Assert.False(Object.FindObjectOfType<UITutorialView>().GetComponentInChildren<Image>(true).gameObject.activeSelf);
        }
    }
}

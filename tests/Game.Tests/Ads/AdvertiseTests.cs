/*
 * Shows ads through the running scene and checks the outcome: rewarded video callbacks, impression
 * events in the analytics log, the disabled-ads flag carried across a restart, and volume and
 * reachability queries. The provider tests capture the "[EditorBridge]" lines written through
 * Debug.logged and compare them with the calls expected from the banner, video and interstitial
 * providers, including the reload that happens after a close or failure only when autopreload is
 * on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Acme.Analytics;
using Advertising.AdSDK;
using Advertising.Enums;
using DefaultNamespace;
using MobileToolkit.Runtime.CodeBase.Advertisment.Enums;
using UnityEngine;
using Xunit;
using P = Advertising.AdSDK.AdSDKFullscreenAdveriseProvider;

namespace Game.Tests.Ads
{
    public class AdvertiseShowTests : SceneTest
    {
        [Fact]
        public void VideoRewardsAndLogsTheImpressionWithItsPlace()
        {
            StartScene();
            var results = new List<Result>();
            var rewards = 0;
            // One overload hands a Result to the callback and the other runs a parameterless
            // reward action; both videos must log one "ad.impression.vast" event each, in the
            // order they were shown.
            Get<AdvertiseShow>().ShowVideo("slot", results.Add);
            Get<AdvertiseShow>().ShowVideo("speedup", () => rewards++);

            Assert.Equal(new[] { Result.Success }, results);
            Assert.Equal(1, rewards);
            // Each sent event is a key with a value dictionary, so the filter keeps only
            // impressions and projects their "ad_place" entry.
            var places = Get<AnalyticsManager>().Sent.Where(e => e.Key == "ad.impression.vast").Select(e => e.Value["ad_place"]);
            Assert.Equal(new object[] { "slot", "speedup" }, places);
        }

        [Fact]
        public void DisabledAdsSurviveARestart()
        {
            // The flag is read by reflection, so renaming _advDisabled makes GetField return null
            // and the test fails with a NullReferenceException rather than an assertion.
            var disabled = typeof(AdvertiseShow).GetField("_advDisabled", BindingFlags.NonPublic | BindingFlags.Instance);
            StartScene();
            Assert.False((bool)disabled.GetValue(Get<AdvertiseShow>()));
            Get<AdvertiseShow>().DisableAdvertise();
            // Quitting ends the first scene, so the second StartScene builds a new AdvertiseShow;
            // the flag being true on it shows the setting was restored from saved state and not
            // kept on the old instance.
            Engine.Quit();

            StartScene();
            Assert.True((bool)disabled.GetValue(Get<AdvertiseShow>()));
        }

        [Fact]
        public void VolumeGoesThroughTheMixerAndNoInternetFollowsReachability()
        {
            StartScene();
            var ads = Get<AdvertiseShow>();
            ads.SetVolume(-20);
            Assert.Equal(-20, ads.GetVolume());
            Assert.False(ads.NoInternet());
            Application.SetInternetReachability(NetworkReachability.NotReachable);
            Assert.True(ads.NoInternet());
        }
    }

    public class AdProviderTests
    {
        /// <summary>
        /// Collects the bridge lines logged while act runs, with the "[EditorBridge] " prefix
        /// stripped, so expectations read like plain calls such as "hide()".
        /// </summary>
        private static List<string> BridgeCalls(Action act)
        {
            var calls = new List<string>();
            Action<string> log = line => calls.Add(line.Replace("[EditorBridge] ", ""));
            Debug.logged += log;
            act();
            Debug.logged -= log;
            return calls;
        }

        [Fact]
        public void BannerShowHideAndDestroyReachTheBridge()
        {
            var banner = new AdSDKBannerProvider(null);
            // BannerPosition.Bottom reaches the bridge as 1, and the second argument passes
            // through unchanged as 2.
            Assert.Equal(new[] { "show(1, 2)", "hide()", "destroy()" }, BridgeCalls(() =>
            {
                banner.Show(BannerPosition.Bottom, 2);
                banner.Hide();
                banner.Destroy();
            }));
        }

        [Fact]
        public void FullscreenProviderReloadsAfterCloseOrFailOnlyWithAutopreload()
        {
            var sdk = new AdSDKListener();
            AdSDKVideoProvider video = null;
            // With autopreload on, the constructor itself issues exactly one load().
            Assert.Equal(new[] { "load()" }, BridgeCalls(() => video = new AdSDKVideoProvider(null, sdk, true)));
            sdk.VideoStateChanged(P.STATE_LOADED);
            Assert.Equal(P.STATE_LOADED, video.State);
            // A close and a failure each trigger one reload, which leaves the provider in the
            // loading state.
            Assert.Equal(new[] { "load()", "load()" }, BridgeCalls(() =>
            {
                sdk.VideoStateChanged(P.STATE_CLOSED);
                sdk.VideoStateChanged(P.STATE_FAILED);
            }));
            Assert.Equal(P.STATE_LOADING, video.State);

            // Without autopreload a close sends nothing to the bridge, and the state simply stays
            // closed.
            var interstitial = new AdSDKInterstitialProvider(null, sdk, false);
            Assert.Empty(BridgeCalls(() => sdk.InterstitialStateChanged(P.STATE_CLOSED)));
            Assert.Equal(P.STATE_CLOSED, interstitial.State);
        }
    }
}

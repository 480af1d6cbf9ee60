// Two mends: the player plays the video picked on the poster wall, and the settings
// count the track lists after filling them.
using System;
using System.IO;
using UnityStandIn;
using Xunit;

namespace Tests
{
    public class MendTests
    {
        // The settings file names the two-minute movie; the poster picked is a 90 s video.
        [Fact]
        public void ThePlayerPlaysTheVideoPickedOnThePosterWallNotTheSettingsFile()
        {
            string storage = Path.Combine(JobHost.Dir, "storage");
            JobHost.Video(Path.Combine(storage, "Movies", "picked.mp4"), 90);
            string saved = Environment.GetEnvironmentVariable("EXTERNAL_STORAGE");
            Environment.SetEnvironmentVariable("EXTERNAL_STORAGE", storage);
            try
            {
                JobHost.Start("PosterWallScene", JobHost.Settings("fileUrl", PlayerJobTests.Movie));
                JobHost.Run("wait 0.5", "gaze ButtonScan", "select");
                PlayerJobTests.Until(() => PlayerJobTests.Show("ImageLoadingBase", "active") == "False"
                                           && Example.Host.Find("ButtonFolder0").activeInHierarchy);
                Assert.Equal("Movies", PlayerJobTests.Show("ButtonFolder0/TextName", "text"));
                JobHost.Run("gaze ButtonFolder0", "select", "wait 1.5", "gaze ButtonPoster0", "select");
                PlayerJobTests.Until(() => Engine.ActiveSceneName == "OblevanPlayerScene");
            }
            finally
            {
                Environment.SetEnvironmentVariable("EXTERNAL_STORAGE", saved);
            }
            PlayerJobTests.UntilPlaying();
            Assert.Equal("00:01:30", PlayerJobTests.Show("TextDuration", "text"));
        }

        // Five subtitle tracks and four stream buttons: the first opening of the settings has two
        // pages.
        [Fact]
        public void TheFirstOpeningOfTheSettingsPagesATrackListLongerThanTheButtons()
        {
            JobHost.Start("OblevanPlayerScene", JobHost.Settings("fileUrl", JobHost.TracksVideo()));
            PlayerJobTests.UntilPlaying();
            JobHost.Run("gaze ButtonOSDControl", "select", "gaze ButtonPlaySetting", "select");
            Assert.Equal("True", PlayerJobTests.Show("ButtonNextPage", "active"));
            JobHost.Run("gaze ButtonNextPage", "select");
            Assert.Equal("  ita", PlayerJobTests.Show("ButtonStreamInfo0/Text", "text"));
        }
    }
}

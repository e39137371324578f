// The Launch job: first start saves the first-run data and ends in Home; a second start keeps the saved data.
using UnityEngine;
using Xunit;

public class LaunchTests
{
    [Fact]
    public void LaunchSavesFirstRunDataAndGoesHome()
    {
        var dir = TestKit.NewDir();
        var output = TestKit.Start(dir);
        Host.Exec("wait 12");
        // The Launch scene plays "launch" before Home, and no other scene or sound comes between
        // them.
        Assert.Equal(new[] { "scene Launch", "play launch", "scene Home" }, output.FindAll(l => l.StartsWith("scene") || l.StartsWith("play")));
        Assert.DoesNotContain(output, l => l.StartsWith("error"));
        // The default of -1 tells a missing key from a saved 0.
        Assert.Equal(0, PlayerPrefs.GetInt("MaxCompleteLevel", -1));
        Assert.Equal(1, PlayerPrefs.GetInt("AudioOn", -1));

        // A level is completed between the two starts, so the second start must keep it rather
        // than write the first-run values again.
        GameData.Instance.completeLevel(1, 1);
        output = TestKit.Start(dir);
        Host.Exec("wait 12");
        Assert.Contains("scene Home", output);
        Assert.Equal(1, PlayerPrefs.GetInt("MaxCompleteLevel"));
    }
}

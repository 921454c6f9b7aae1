// One test a job (DESIGN.md's list), each started and driven as stubs/Player does it.
using System;
using System.IO;
using System.Linq;
using BralaVik;
using UnityGameFramework.Runtime;
using Xunit;

[Collection("Game")]
public class JobTests
{
    private static Launcher Launch(string folder = null)
    {
        var launcher = new Launcher(folder ?? Path.Combine(Path.GetTempPath(), "jobs-" + Guid.NewGuid().ToString("N")));
        launcher.Wait(1f);
        return launcher;
    }

    private static string[] Forms()
    {
        return Launcher.Shown<UIForm>().Select(f => Path.GetFileNameWithoutExtension(f.UIFormAssetName)).ToArray();
    }

    [Fact]
    public void LaunchPreloadsEverythingAndOpensTheStartScreenWithMusic()
    {
        Launch();

        Assert.Equal(new[] { "U_StartUI" }, Forms());
        Assert.True(BralaVik.GameEntry.DataTable.GetDataTable<DRLevels>().GetAllDataRows().Length >= 6);
        Assert.NotNull(Logic.Common.GetLevelXmlData(1));
        Assert.Equal(DRParam.GetIntParam("Coin"), Logic.Common.Gold);
        Assert.Contains(BralaVik.GameEntry.Sound.PlayingSounds, s => s.SoundAssetName.Contains("Music_ChooseLevel"));
    }
}

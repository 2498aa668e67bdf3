using System.IO;
using UnityEngine;
using Xunit;

// The mail box file as the game's own MailBoxProfile writes it (Crypter: Rijndael with 256-bit blocks) and reads it back.
public class MailBoxTests
{
    [Fact]
    public void SavedMailIsEncryptedAndReadBackAndAndroidLaunchesKeepIt()
    {
        string save = Kit.Fresh(), data = EngineHost.DataPath, shipped = Path.Combine(save, "data");
        Kit.Manager(ScriptableObject.CreateInstance<GameConfig>());
        var box = new MailBoxProfile(null);
        box.AddMailLife("Ann");
        box.AddMailPowerUp(CalreVex.PoweUpTypeEvent.InfinityBombI, "Bomb", 2);
        box.SaveAllMailData();
        string db = Path.Combine(save, "db");
        Assert.DoesNotContain("Ann", File.ReadAllText(db));

        // On Android a launch copies StreamingAssets/data.json to persistentDataPath/db only while no db is saved.
        Directory.CreateDirectory(Path.Combine(shipped, "StreamingAssets"));
        File.Copy(db, Path.Combine(shipped, "StreamingAssets", "data.json"));
        try
        {
            EngineHost.DataPath = shipped;
            var mails = new MailBoxProfile(null).MailBoxData;
            Assert.Equal(new[] { "T_M_N_1", "Bomb" }, mails.ConvertAll(m => m.Name));
            Assert.Equal("Ann", mails[0].Description);
            Assert.Equal((int)CalreVex.MailBoxType.PowerUp, mails[1].Type);
            Assert.Equal("2", mails[1].Description);
        }
        finally { EngineHost.DataPath = data; }
        Assert.Equal(2, new MailBoxProfile(null).MailBoxData.Count);
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using Xunit;

public class DefinesTests
{
    [Fact]
    public void PlayerFlagsAreOneBasedBitsOfTheServersFlagBytes()
    {
        var pd = GPlayerData.Inst;
        pd.SetFlagAy(null);
        Assert.False(pd.CheckFlagAy(UIFuncType.COURSE));

        var ay = new byte[1024];                      // the size netmsg_018_010 gives a cleared array
        ay[0] = 0x20; ay[1] = 0x02; ay[625] = 0x20;   // flags 6, 10 and 5006: bit (n-1)%8 of byte (n-1)/8
        pd.SetFlagAy(ay);
        Assert.True(pd.CheckFlagAy((uint)ePlayerFlg.TUTORIAL));
        Assert.True(pd.CheckFlagAy(UIFuncType.COURSE));
        Assert.True(pd.CheckFlagAy(10));
        Assert.True(pd.CheckFlagAy((int)PlayerFlagType.DailyRewardFlag));
        foreach (ushort off in new ushort[] { 0, 5, 7, 9, 5005, 8193 })
            Assert.False(pd.CheckFlagAy(off), "flag " + off);
        pd.SetFlagAy(null);
    }

    static string Norm(string s) => s.Replace("_", "").ToUpperInvariant();

    /// <summary>
    /// A member named after a screen class (UI002_Main, UI_002_MAIN, UI002) must hold the number that
    /// class's ResName gives it (BaseUI.InitUINum: characters 2..4), which is the key UIManager uses;
    /// UINum's names are also the class names LoadUI adds by name.
    /// </summary>
    [Fact]
    public void ScreenNumberMembersHoldTheNumberOfTheScreenTheyName()
    {
        var asm = typeof(BaseUI).Assembly;
        var screens = asm.GetTypes().Where(t => typeof(BaseUI).IsAssignableFrom(t) && Regex.IsMatch(t.Name, @"^UI\d{3}_")).ToList();
        var number = screens.ToDictionary(t => Norm(t.Name),
            t => int.Parse(((BaseUI)RuntimeHelpers.GetUninitializedObject(t)).ResName.Substring(2, 3)));
        var bad = new List<string>();
        int checkedMembers = 0;
        foreach (var t in asm.GetTypes())
            foreach (var f in t.GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                if (!t.IsEnum && !(f.IsLiteral && f.FieldType == typeof(int))) continue;
                string key = Norm(f.Name);
                int want;
                if (!number.TryGetValue(key, out want) &&
                    !(Regex.IsMatch(key, @"^UI\d{3}$") && number.ContainsValue(want = int.Parse(key.Substring(2))))) continue;
                checkedMembers++;
                int got = Convert.ToInt32(f.GetValue(null));
                if (got != want) bad.Add(t.FullName + "." + f.Name + " = " + got + ", screen " + want);
            }
        foreach (string name in Enum.GetNames(typeof(UINum)))
            if (!screens.Any(t => t.Name == name)) bad.Add("UINum." + name + " names no screen class");
        Assert.Empty(bad);
        Assert.True(checkedMembers > 100, checkedMembers + " members checked");
    }

    /// <summary>The login screen's server button opens the screen UIID.SERVER_LIST_UI names, through UIManager.</summary>
    [Fact]
    public void AScreenNumberOpensTheScreenItNamesThroughUIManager()
    {
        string data = Path.Combine(Path.GetTempPath(), "defines-tests", Guid.NewGuid().ToString("N"));
        using (var host = new Host(new HostOptions { DataDir = data, Out = TextWriter.Null, GamePort = 0 }))
        {
            host.Start();
            Assert.True(host.RunStart(60));
            host.Command("click UI005/G01/B005001");
            host.Tick(10);
            Assert.IsType<UI006_ServerList>(Host.OpenScreen(UIID.SERVER_LIST_UI));
        }
    }
}

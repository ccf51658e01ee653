using System.Collections;
using System.Collections.Generic;
using UnityEngine.StandIn;
using Xunit;
using GameObject = UnityEngine.GameObject;

/// <summary>An empty scene with the NGUI root camera that UIManager's Init hangs itself under.</summary>
static class TestScene
{
    public static void Reset()
    {
        Engine.Reset();
        new GameObject("Camera").transform.parent = new GameObject("UI Root (2D)").transform;
    }
}

public class FrameworkTests
{
    [Fact]
    public void MonoSingletonMakesOneObjectNamedByResNameAndAFreshOneAfterDestroy()
    {
        TestScene.Reset();
        var a = MusicBox.Inst;                                  // ResName "BGMusic"; Init adds its AudioSource
        Assert.Same(a, MusicBox.Inst);
        Assert.Same(a.gameObject, GameObject.Find("BGMusic"));
        Assert.Single(Engine.Objects, g => g.GetComponent<MusicBox>() != null);
        Assert.NotNull(a.GetComponent<UnityEngine.AudioSource>());

        UnityEngine.Object.Destroy(a.gameObject);
        // The tick lets the destroy take effect, and Inst is asked again only after it.
        Engine.Tick();
        var b = MusicBox.Inst;
        Assert.NotSame(a, b);
        Assert.Same(b.gameObject, GameObject.Find("BGMusic"));
    }

    [Fact]
    public void CoroutinesNestOutliveALevelLoadAndStop()
    {
        TestScene.Reset();
        var log = new List<string>();
        int counted = 0;
        IEnumerator Inner() { log.Add("inner"); yield return null; yield return null; log.Add("inner done"); }
        IEnumerator Outer() { log.Add("outer"); yield return CoroutineManager.StartCoroutineEx(Inner()).coroutine; log.Add("outer done"); }
        IEnumerator Count() { while (true) { counted++; yield return null; } }

        CoroutineManager.StartCoroutineEx(Outer());
        CoroutineManager.StartCoroutineEx(Count());
        UnityEngine.Application.LoadLevelAsync(1);               // done at the end of the next frame
        Engine.Tick();
        // After one tick Outer has logged and started Inner, which has logged and waits at its
        // first yield.
        Assert.Equal(new[] { "outer", "inner" }, log);
        Engine.Tick();                                          // RMSData's ReLoadScene goes on across a load
        Assert.Equal(new[] { "outer", "inner", "inner done", "outer done" }, log);

        CoroutineManager.StopAllCoroutineEx();
        // This is read after stopping, so any later step of Count would push counted past it
        // during the three ticks.
        int seen = counted;
        Engine.Tick(3);
        Assert.Equal(seen, counted);
        Assert.Empty(Engine.Errors);
    }
}

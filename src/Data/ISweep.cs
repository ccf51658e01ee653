// An automatic sweep job (StageSweep, TowerSweep, TreasureSweep) as SweepSys drives it.
public interface ISweep
{
    /// <summary>True once the sweep has finished.</summary>
    bool SweepEnd { get; }
    /// <summary>Name that tells the sweeps apart.</summary>
    string SweepName { get; }
    void StartSweep();
    /// <summary>One step of the sweep, run when IsWorkTime says it is due.</summary>
    void Work();
    void Stop();
    void ResetWorkTime();
    bool CanStartWork();
    bool IsWorkTime(float passSec);
    void ForceClear();
}

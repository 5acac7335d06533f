namespace Launcher.Service
{
    /// <summary>
    /// State of the Windows service; from Stopped on the values are those of ServiceControllerStatus.
    /// </summary>
    public enum ServiceState
    {
        Unknown = -1,
        NotInstalled = 0,
        Stopped = 1,
        StartPending = 2,
        StopPending = 3,
        Running = 4,
        ContinuePending = 5,
        PausePending = 6,
        Paused = 7
    }
}

/*
 * Appends date-stamped lines to a file that the constructor creates or overwrites. The lock keeps
 * lines from concurrent callers whole, and each line is flushed at once.
 */
namespace MechanicaMundi;

public class MyLog
{
    private readonly Chronos _Chronos;
    private readonly StreamWriter writer;
    private readonly object _lock = new();

    public MyLog(string filePath, Chronos chronos)
    {
        writer = new StreamWriter(filePath);
        _Chronos = chronos;
    }

    public void Log(string message)
    {
        lock (_lock)
        {
            string strDate = _Chronos.GetStringDate();
            writer.WriteLine(strDate + "---   " + message);
            writer.Flush();
        }
    }

    /// <summary>
    /// Wall-clock seconds within the current minute: 12 s 345 ms gives 12.345.
    /// </summary>
    public float GetSecond()
    {
        DateTime now = DateTime.Now;
        int sec = now.Second;
        int msec = now.Millisecond;
        return sec + 0.001f*msec;
    }
}

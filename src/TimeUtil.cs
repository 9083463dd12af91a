/// <summary>
/// Formats whole seconds as two-digit minutes and seconds; for example, 125 gives 02:05.
/// </summary>
class TimeUtil
{
    public static string FormatTimeToMS(int time)
    {
        int min = time / 60;
        int sec = time % 60;
        return string.Format("{0:D2}:{1:D2}", min, sec);
    }
}

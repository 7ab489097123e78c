// Stand-in for the UniRate rating-prompt plug-in, written for this project's calls only.
using System;

public class UniRate
{
    private static UniRate _instance;

    public static UniRate Instance
    {
        get
        {
            if (_instance == null)
                _instance = new UniRate();

            return _instance;
        }
    }

    /// <summary>
    /// Significant events logged so far.
    /// </summary>
    public int EventCount { get; private set; }

    public void LogEvent(bool canPromptForRating)
    {
        EventCount++;
        Console.WriteLine("[Rate] event {0}{1}", EventCount, canPromptForRating ? " (may prompt)" : "");
    }

    public void RateIfNetworkAvailable()
    {
        Console.WriteLine("[Rate] rating page");
    }
}

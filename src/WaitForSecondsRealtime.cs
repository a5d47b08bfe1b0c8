/*
 * Coroutine yield that waits a number of real seconds, unaffected by Time.timeScale.
 */
using UnityEngine;
public sealed class WaitForSecondsRealtime : CustomYieldInstruction
{
    private float waitTime;
    public WaitForSecondsRealtime(float time)
    {
        // Stores an absolute end time, so a wait of 2 started at 10 s keeps waiting until 12 s.
        this.waitTime = Time.realtimeSinceStartup + time;
    }

    public override bool keepWaiting
    {
        get { return Time.realtimeSinceStartup < waitTime; }
    }
}

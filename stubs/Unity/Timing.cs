// Stands in for the coroutine helper package's Timing: coroutines of IEnumerator<float> run by the
// engine each frame, where a yielded float is the time before which they do not resume.
using System.Collections.Generic;
using UnityStandIn;

public static class Timing
{
    public static float LocalTime
    {
        get { return Engine.Time; }
    }

    public static float WaitForSeconds(float waitTime)
    {
        return LocalTime + waitTime;
    }

    public static void StartUpdateCoroutine(IEnumerator<float> coroutine)
    {
        Engine.StartTiming(coroutine);
    }
}

/*
 * Hands calls from other threads (the Java callbacks) to the frame loop: Invoke queues a call and
 * returns; ProcessQueue, called from Update, runs the queued calls in order on the caller's thread.
 */
using System;
using System.Collections.Generic;

public class UnitySynchronizeInvoke
{
    private readonly Queue<KeyValuePair<Delegate, object[]>> m_Queue = new Queue<KeyValuePair<Delegate, object[]>>();

    public void Invoke(Delegate method, object[] args)
    {
        lock (m_Queue)
        {
            m_Queue.Enqueue(new KeyValuePair<Delegate, object[]>(method, args));
        }
    }

    public void ProcessQueue()
    {
        while (true)
        {
            KeyValuePair<Delegate, object[]> call;
            lock (m_Queue)
            {
                if (m_Queue.Count == 0)
                {
                    return;
                }
                call = m_Queue.Dequeue();
            }
            call.Key.DynamicInvoke(call.Value);
        }
    }
}

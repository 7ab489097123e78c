// Stand-in for the Unity engine's coroutine and yield types (UnityEngine), written for this project's calls only.
using System.Collections;

namespace UnityEngine;

public class YieldInstruction { }

public sealed class WaitForEndOfFrame : YieldInstruction { }

/// <summary>Scaled time: it does not end while Time.timeScale is 0.</summary>
public sealed class WaitForSeconds : YieldInstruction
{
    internal readonly float _seconds;
    public WaitForSeconds(float seconds) { _seconds = seconds; }
}

public class AsyncOperation : YieldInstruction
{
    public float progress { get; internal set; }
    public bool isDone { get; internal set; }
    public bool allowSceneActivation { get; set; } = true;
}

public sealed class Coroutine : YieldInstruction
{
    internal readonly MonoBehaviour _owner;
    internal readonly IEnumerator _routine;
    internal readonly string _methodName;
    internal bool _done;
    internal object _wait;
    private int _frame, _pass;
    private double _until;

    internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
    {
        _owner = owner;
        _routine = routine;
        _methodName = methodName;
    }

    internal void Stop()
    {
        _done = true;
        Engine.Coroutines.Remove(this);
    }

    /// <summary>Never resumed in the pass that yielded; null and timed waits also need a later frame.</summary>
    internal bool Ready(bool endOfFrame)
    {
        if (_done || _pass >= Engine.Pass) return false;
        if (_wait is WaitForEndOfFrame) return endOfFrame;
        if (endOfFrame || Time.frameCount <= _frame) return false;
        return _wait switch
        {
            WaitForSeconds => Time._time >= _until - 1e-6,
            Coroutine other => other._done,
            AsyncOperation operation => operation.isDone,
            _ => true
        };
    }

    internal void Advance()
    {
        bool more;
        // An exception thrown by the routine ends the coroutine and is rethrown to whatever
        // resumed it, such as StartCoroutine or the frame step, whereas Unity logs a coroutine's
        // exception and carries on.
        try { more = _routine.MoveNext(); }
        catch { Stop(); throw; }
        if (_done) return;
        if (!more)
        {
            Stop();
            Engine.Finished(this);
            return;
        }
        _wait = _routine.Current;
        _frame = Time.frameCount;
        _pass = Engine.Pass;
        if (_wait is WaitForSeconds seconds) _until = Time._time + seconds._seconds;
        else if (_wait is IEnumerator nested) _wait = Engine.StartRoutine(_owner, nested, null);
    }
}

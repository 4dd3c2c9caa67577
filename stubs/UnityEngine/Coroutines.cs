// Stand-in for Unity's engine: coroutines and what they yield (YieldInstruction, Coroutine,
// WaitForSeconds, WaitForEndOfFrame, AsyncOperation).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    /// <summary>
    /// Suspends a coroutine for the given scaled time; it resumes after Update of the first frame
    /// whose time reaches the end.
    /// </summary>
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;

        public WaitForSeconds(float seconds)
        {
            Seconds = seconds;
        }
    }

    /// <summary>
    /// Suspends a coroutine until the end of the frame, after LateUpdate.
    /// </summary>
    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    /// <summary>
    /// A background operation (a scene load); a coroutine yielding it resumes once it is done.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }

    /// <summary>
    /// A running routine started by MonoBehaviour.StartCoroutine. A nested IEnumerator runs inside it;
    /// a yielded Coroutine or AsyncOperation is waited for.
    /// </summary>
    public sealed class Coroutine : YieldInstruction
    {
        private enum WaitKind { NextFrame, Seconds, EndOfFrame, Other }

        private readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        private WaitKind _wait;
        private int _frame;
        private double _resumeTime;
        private object _waitingFor;

        internal readonly MonoBehaviour Owner;
        internal readonly IEnumerator Root;
        internal bool Done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Owner = owner;
            Root = routine;
            _stack.Push(routine);
        }

        internal void Stop()
        {
            Done = true;
            EngineHost.Coroutines.Remove(this);
        }

        /// <summary>
        /// True when the routine may go on in the given phase of the current frame.
        /// </summary>
        internal bool IsReady(bool endOfFrame)
        {
            if (Done)
                return false;
            if (endOfFrame)
                return _wait == WaitKind.EndOfFrame && EngineHost.Frame >= _frame;
            switch (_wait)
            {
                case WaitKind.NextFrame:
                    return EngineHost.Frame >= _frame;
                case WaitKind.Seconds:
                    return EngineHost.Frame > _frame && EngineHost.TimeNow >= _resumeTime - 1e-6;
                case WaitKind.Other:
                    return _waitingFor is Coroutine c ? c.Done : ((AsyncOperation)_waitingFor).isDone;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Runs the routine to its next yield and records what it waits for.
        /// </summary>
        internal void Step()
        {
            while (!Done && _stack.Count > 0)
            {
                IEnumerator e = _stack.Peek();
                bool more;
                try
                {
                    more = e.MoveNext();
                }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                    Stop();
                    return;
                }
                if (Done)
                    return;
                if (!more)
                {
                    _stack.Pop();
                    continue;
                }
                object yielded = e.Current;
                if (yielded is IEnumerator nested)
                {
                    _stack.Push(nested);
                    continue;
                }
                _waitingFor = yielded;
                switch (yielded)
                {
                    case WaitForSeconds w:
                        _wait = WaitKind.Seconds;
                        _frame = EngineHost.Frame;
                        _resumeTime = EngineHost.TimeNow + w.Seconds;
                        break;
                    case WaitForEndOfFrame _:
                        _wait = WaitKind.EndOfFrame;
                        _frame = EngineHost.InFrame && !EngineHost.PastEndOfFrame ? EngineHost.Frame : EngineHost.Frame + 1;
                        break;
                    case Coroutine _:
                    case AsyncOperation _:
                        _wait = WaitKind.Other;
                        break;
                    default:
                        _wait = WaitKind.NextFrame;
                        _frame = EngineHost.Frame + 1;
                        break;
                }
                return;
            }
            if (Done)
                return;
            Stop();
            foreach (Coroutine waiting in EngineHost.Coroutines.ToArray())
                if (waiting._wait == WaitKind.Other && ReferenceEquals(waiting._waitingFor, this))
                    waiting.Step();
        }
    }
}

/*
 * Stand-in for Unity's coroutines and yield instructions.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public abstract class AsyncOperation : YieldInstruction
    {
        internal abstract bool Done { get; }

        public bool isDone
        {
            get { return Done; }
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator root;
        internal string methodName;
        private readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        private double m_WaitUntil;
        private int m_Frame;
        private object m_Waiting;
        internal bool atEndOfFrame;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            root = routine;
            m_Stack.Push(routine);
        }

        internal void Stop()
        {
            done = true;
            owner.coroutines.Remove(this);
        }

        // Whether the instruction it yielded lets it go on in this frame's coroutine pass.
        internal bool Ready
        {
            get
            {
                if (done || atEndOfFrame || Time.frameCount <= m_Frame)
                {
                    return false;
                }
                if (Time.timeAsDouble < m_WaitUntil)
                {
                    return false;
                }
                switch (m_Waiting)
                {
                    case Coroutine co:
                        return co.done;
                    case WWW www:
                        return www.isDone;
                    case AsyncOperation op:
                        return op.isDone;
                }
                return true;
            }
        }

        internal void Step()
        {
            m_Waiting = null;
            m_WaitUntil = 0;
            atEndOfFrame = false;
            m_Frame = Time.frameCount;
            while (!done)
            {
                if (m_Stack.Count == 0)
                {
                    Stop();
                    return;
                }
                IEnumerator top = m_Stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Stop();
                    return;
                }
                if (!more)
                {
                    m_Stack.Pop();
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested)
                {
                    m_Stack.Push(nested);
                    continue;
                }
                if (current is WaitForSeconds wait)
                {
                    // The wait is measured on the stub's clock, which gains a fixed 1/60 second
                    // per frame rather than Unity's real frame time, so a wait ends on a
                    // predictable frame: WaitForSeconds(0.5f) resumes on the 30th frame after the
                    // yield.
                    m_WaitUntil = Time.timeAsDouble + wait.seconds;
                }
                else if (current is WaitForEndOfFrame)
                {
                    atEndOfFrame = true;
                }
                else
                {
                    m_Waiting = current;
                }
                return;
            }
        }
    }
}

/*
 * Stand-in for the Unity engine's coroutines: a routine runs at once to its first yield, then
 * resumes each frame once what it waits for is done (null: the next frame; WaitForSeconds; a WWW;
 * another Coroutine). It stops when its object is destroyed or deactivated.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Every started routine joins one static list that StepAll advances each frame; Ready judges
    /// the last yielded value, and a routine whose owner is destroyed or inactive is marked done
    /// and removed at the end of that pass.
    /// </summary>
    public sealed class Coroutine
    {
        static readonly List<Coroutine> s_Running = new List<Coroutine>();
        readonly MonoBehaviour m_Owner;
        readonly IEnumerator m_Routine;
        object m_Wait;
        int m_WaitFrame;
        double m_WaitUntil;
        internal bool m_Done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_Owner = owner;
            m_Routine = routine;
            s_Running.Add(this);
            MoveNext();
        }

        void MoveNext()
        {
            try
            {
                m_Done = !m_Routine.MoveNext();
            }
            catch (Exception e)
            {
                m_Done = true;
                Debug.LogException(e);
            }
            if (m_Done)
            {
                return;
            }
            m_Wait = m_Routine.Current;
            m_WaitFrame = Application.s_FrameCount;
            var seconds = m_Wait as WaitForSeconds;
            if (seconds != null)
            {
                m_WaitUntil = Application.s_Time + seconds.m_Seconds;
            }
        }

        bool Ready()
        {
            if (m_Wait is WaitForSeconds)
            {
                return Application.s_Time >= m_WaitUntil;
            }
            if (m_Wait is WWW)
            {
                return ((WWW)m_Wait).isDone;
            }
            if (m_Wait is Coroutine)
            {
                return ((Coroutine)m_Wait).m_Done;
            }
            return Application.s_FrameCount > m_WaitFrame;
        }

        internal static void StepAll()
        {
            foreach (var routine in s_Running.ToArray())
            {
                if (!routine.m_Owner || !routine.m_Owner.gameObject.activeInHierarchy)
                {
                    routine.m_Done = true;
                }
                if (!routine.m_Done && routine.Ready())
                {
                    routine.MoveNext();
                }
            }
            s_Running.RemoveAll(routine => routine.m_Done);
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }
}

// Stand-in for Unity's UnityEngine.Events (UnityAction, UnityEvent): plain listener lists.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    // Listeners run in the order added, on a snapshot: one added or removed during Invoke takes
    // effect from the next Invoke.
    [Serializable]
    public class UnityEvent
    {
        List<UnityAction> m_calls = new List<UnityAction>();

        public void AddListener(UnityAction call) { m_calls.Add(call); }
        public void RemoveListener(UnityAction call) { m_calls.Remove(call); }

        public void Invoke()
        {
            foreach (UnityAction call in m_calls.ToArray())
            {
                call();
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0>
    {
        List<UnityAction<T0>> m_calls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) { m_calls.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { m_calls.Remove(call); }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in m_calls.ToArray())
            {
                call(arg0);
            }
        }
    }
}

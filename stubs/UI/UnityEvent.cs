// Stand-in for the Unity engine's UnityEvent and UnityAction (UnityEngine.Events), written for this project's calls only.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>Listeners added from code, called in the order they were added.</summary>
    [Serializable]
    public class UnityEvent
    {
        private List<UnityAction> _calls = new List<UnityAction>();

        private List<UnityAction> Calls { get { return _calls ?? (_calls = new List<UnityAction>()); } }

        public void AddListener(UnityAction call) { Calls.Add(call); }

        public void RemoveAllListeners() { Calls.Clear(); }

        // A snapshot, so a listener may add or remove listeners while the event runs.
        public void Invoke()
        {
            foreach (UnityAction call in Calls.ToArray())
            {
                call();
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0>
    {
        private List<UnityAction<T0>> _calls = new List<UnityAction<T0>>();

        private List<UnityAction<T0>> Calls { get { return _calls ?? (_calls = new List<UnityAction<T0>>()); } }

        public void AddListener(UnityAction<T0> call) { Calls.Add(call); }

        public void RemoveListener(UnityAction<T0> call) { Calls.RemoveAll(c => c.Equals(call)); }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in Calls.ToArray())
            {
                call(arg0);
            }
        }
    }
}

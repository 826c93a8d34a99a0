/*
 * Stand-in for Unity's Component, Behaviour and MonoBehaviour: the lifecycle messages as Unity
 * sends them (Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy), coroutines and
 * InvokeRepeating.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T[] GetComponents<T>()
        {
            return gameObject.GetComponents<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return gameObject.GetComponentInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return gameObject.GetComponentsInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return gameObject.GetComponentsInChildren<T>(includeInactive);
        }

        public bool CompareTag(string tag)
        {
            return gameObject.CompareTag(tag);
        }
    }

    public class Behaviour : Component
    {
        private bool m_Enabled = true;
        internal bool awoken;
        internal bool enabledCalled;
        internal bool started;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value)
                {
                    return;
                }
                m_Enabled = value;
                if (value && gameObject.activeInHierarchy)
                {
                    Activate();
                }
                else if (!value && enabledCalled)
                {
                    enabledCalled = false;
                    Engine.Send(this, "OnDisable");
                }
            }
        }

        internal bool enabledQuiet
        {
            set { m_Enabled = value; }
        }

        public bool isActiveAndEnabled
        {
            get { return m_Enabled && !destroyed && gameObject.activeInHierarchy; }
        }

        internal void Activate()
        {
            if (destroyed)
            {
                return;
            }
            if (!awoken)
            {
                awoken = true;
                Engine.Send(this, "Awake");
            }
            if (m_Enabled && !enabledCalled && gameObject.activeInHierarchy && !destroyed)
            {
                enabledCalled = true;
                Engine.Send(this, "OnEnable");
            }
        }

        internal void Deactivate()
        {
            if (enabledCalled)
            {
                enabledCalled = false;
                Engine.Send(this, "OnDisable");
            }
            (this as MonoBehaviour)?.StopAllCoroutines();
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal readonly List<Invocation> invocations = new List<Invocation>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine);
            coroutines.Add(co);
            Engine.coroutines.Add(co);
            co.Step();
            return co;
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine(methodName, null);
        }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            var routine = (IEnumerator)CallByName(methodName, value);
            Coroutine co = StartCoroutine(routine);
            if (co != null)
            {
                co.methodName = methodName;
            }
            return co;
        }

        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine co in coroutines.Where(c => c.methodName == methodName).ToList())
            {
                co.Stop();
            }
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine co in coroutines.Where(c => c.root == routine).ToList())
            {
                co.Stop();
            }
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
            {
                routine.Stop();
            }
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine co in coroutines.ToList())
            {
                co.Stop();
            }
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            invocations.Add(new Invocation { method = methodName, time = Time.timeAsDouble + time, rate = repeatRate });
        }

        public void CancelInvoke(string methodName)
        {
            invocations.RemoveAll(i => i.method == methodName);
        }

        internal object CallByName(string methodName, object value)
        {
            for (Type t = GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != methodName)
                    {
                        continue;
                    }
                    ParameterInfo[] parameters = m.GetParameters();
                    if (parameters.Length == 0)
                    {
                        return m.Invoke(this, null);
                    }
                    if (parameters.Length == 1 && (value == null || parameters[0].ParameterType.IsInstanceOfType(value)))
                    {
                        return m.Invoke(this, new[] { value });
                    }
                }
            }
            return null;
        }

        internal class Invocation
        {
            public string method;
            public double time;
            public float rate;
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public Type m_Type1;
        public Type m_Type2;

        /// <summary>
        /// Only the one- and two-type constructors exist here. Unity's attribute also takes three
        /// types, so m_Type2 always stays null in this stub.
        /// </summary>
        public RequireComponent(Type requiredComponent)
        {
            m_Type0 = requiredComponent;
        }

        public RequireComponent(Type requiredComponent, Type requiredComponent2)
        {
            m_Type0 = requiredComponent;
            m_Type1 = requiredComponent2;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public readonly string header;

        public HeaderAttribute(string header)
        {
            this.header = header;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class TooltipAttribute : Attribute
    {
        public readonly string tooltip;

        public TooltipAttribute(string tooltip)
        {
            this.tooltip = tooltip;
        }
    }
}

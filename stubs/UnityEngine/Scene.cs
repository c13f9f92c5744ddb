// Part of the Unity engine stand-in: the objects of the running scene and what Unity does with them each
// frame (Awake, Start, Update, coroutines, destroys at the end of the frame).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Scene
    {
        internal static List<GameObject> Objects = new List<GameObject>();
        internal static List<Behaviour> Behaviours = new List<Behaviour>();
        internal static List<Coroutine> Coroutines = new List<Coroutine>();
        internal static List<KeyValuePair<Object, double>> Destroys = new List<KeyValuePair<Object, double>>();
        internal static int Frame;
        internal static double Time;
        private static Dictionary<string, MethodInfo> _methods = new Dictionary<string, MethodInfo>();

        /// <summary>
        /// The parameterless method of that name, private ones of base classes included, as Unity finds
        /// its messages.
        /// </summary>
        internal static MethodInfo FindMethod(Type type, string name)
        {
            var key = type.FullName + "." + name;
            if (!_methods.TryGetValue(key, out var method))
            {
                for (var t = type; method == null && t != null; t = t.BaseType)
                {
                    method = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                _methods[key] = method;
            }
            return method;
        }

        internal static void Call(Component component, string name)
        {
            var method = FindMethod(component.GetType(), name);
            if (method == null)
            {
                return;
            }
            try
            {
                // An IEnumerator Start is only invoked here, so its body never runs; Unity starts
                // it as a coroutine.
                method.Invoke(component, null);
            }
            catch (TargetInvocationException e)
            {
                LogException(e.InnerException);
            }
        }

        internal static void LogException(Exception e)
        {
            Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
        }

        internal static void Awake(Component component)
        {
            if (component is Behaviour behaviour && !behaviour.Awoken && !behaviour.IsDestroyed)
            {
                behaviour.Awoken = true;
                Call(behaviour, "Awake");
            }
        }

        /// <summary>
        /// Wakes the components that became active, or stops the coroutines of those that became inactive.
        /// </summary>
        internal static void ActivationChanged(GameObject gameObject, bool wasActive)
        {
            var active = gameObject.activeInHierarchy;
            if (!wasActive && active)
            {
                Wake(gameObject);
            }
            else if (wasActive && !active)
            {
                foreach (var coroutine in Coroutines)
                {
                    if (!coroutine.Owner.gameObject.activeInHierarchy)
                    {
                        coroutine.Stopped = true;
                    }
                }
            }
        }

        private static void Wake(GameObject gameObject)
        {
            foreach (var component in gameObject.Components.ToArray())
            {
                if (gameObject.activeInHierarchy)
                {
                    // Awake alone is sent on activation; Unity also sends OnEnable to each enabled
                    // behaviour.
                    Awake(component);
                }
            }
            foreach (var child in gameObject.transform.Children.ToArray())
            {
                if (child.gameObject.activeInHierarchy)
                {
                    Wake(child.gameObject);
                }
            }
        }

        internal static Coroutine StartCoroutine(Behaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var coroutine = new Coroutine { Owner = owner, Routine = routine };
            Coroutines.Add(coroutine);
            Advance(coroutine);
            return coroutine;
        }

        private static void Advance(Coroutine coroutine)
        {
            bool running;
            try
            {
                running = coroutine.Routine.MoveNext();
            }
            catch (Exception e)
            {
                LogException(e);
                running = false;
            }
            var current = running ? coroutine.Routine.Current : null;
            coroutine.Frame = Frame;
            // Only WaitForSeconds and CustomYieldInstruction are waited on; a yielded Coroutine,
            // which Unity waits on until it ends, resumes next frame like null.
            coroutine.ResumeAt = current is WaitForSeconds wait ? Time + wait.Seconds : 0;
            coroutine.Waiting = current as CustomYieldInstruction;
            coroutine.Stopped |= !running;
        }

        internal static void Destroy(Object obj, float delay)
        {
            Destroys.Add(new KeyValuePair<Object, double>(obj, Time + delay));
        }

        /// <summary>
        /// No OnDestroy message is sent to destroyed behaviours here, unlike Unity.
        /// </summary>
        private static void DestroyNow(Object obj)
        {
            if (obj.IsDestroyed)
            {
                return;
            }
            if (obj is GameObject gameObject)
            {
                foreach (var child in gameObject.transform.Children.ToArray())
                {
                    DestroyNow(child.gameObject);
                }
                gameObject.transform.Parent?.Children.Remove(gameObject.transform);
                foreach (var component in gameObject.Components)
                {
                    component.IsDestroyed = true;
                }
                Objects.Remove(gameObject);
            }
            else if (obj is Component component && !(obj is Transform))
            {
                component.gameObject.Components.Remove(component);
            }
            obj.IsDestroyed = true;
        }

        /// <summary>
        /// One frame: Start where it is due, Update, the coroutines, then the destroys that are due.
        /// </summary>
        internal static void RunFrame()
        {
            var behaviours = Behaviours.ToArray();
            foreach (var behaviour in behaviours)
            {
                if (IsRunning(behaviour) && !behaviour.Started)
                {
                    behaviour.Started = true;
                    Call(behaviour, "Start");
                }
            }
            foreach (var behaviour in behaviours)
            {
                if (IsRunning(behaviour) && behaviour.Started)
                {
                    Call(behaviour, "Update");
                }
            }
            // No LateUpdate pass follows Update here, unlike Unity.
            foreach (var coroutine in Coroutines.ToArray())
            {
                coroutine.Stopped |= coroutine.Owner.IsDestroyed;
                if (!coroutine.Stopped && coroutine.Ready)
                {
                    Advance(coroutine);
                }
            }
            Coroutines.RemoveAll(coroutine => coroutine.Stopped);
            foreach (var pair in Destroys.ToArray())
            {
                if (pair.Value <= Time)
                {
                    Destroys.Remove(pair);
                    DestroyNow(pair.Key);
                }
            }
            Behaviours.RemoveAll(behaviour => behaviour.IsDestroyed);
        }

        private static bool IsRunning(Behaviour behaviour)
        {
            return !behaviour.IsDestroyed && behaviour.Awoken && behaviour.enabled && behaviour.gameObject.activeInHierarchy;
        }
    }
}

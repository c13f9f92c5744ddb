// Part of the Unity engine stand-in: a listener of a UnityEvent set in the scene, as the inspector does
// (target object, method name, optional text or object argument); Instantiate copies it.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
    [Serializable]
    internal class PersistentCall
    {
        public Object Target;
        public string Method;
        public string Argument;
        public Object ObjectArgument;

        /// <summary>
        /// Calls the target's method; the argument goes to its first parameter, the others take their
        /// default values.
        /// </summary>
        internal void Invoke()
        {
            if (Target == null)
            {
                return;
            }
            foreach (var method in Target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public))
            {
                var parameters = method.GetParameters();
                var given = Argument == null && ObjectArgument == null ? 0 : 1;
                if (method.Name != Method || method.IsGenericMethodDefinition || parameters.Length < given || parameters.Skip(given).Any(p => !p.IsOptional))
                {
                    continue;
                }
                var arguments = new object[parameters.Length];
                for (var i = 0; i < parameters.Length; i++)
                {
                    arguments[i] = i >= given ? parameters[i].DefaultValue
                        : ObjectArgument != null ? ObjectArgument
                        : Convert.ChangeType(Argument, parameters[0].ParameterType, CultureInfo.InvariantCulture);
                }
                method.Invoke(Target, arguments);
                return;
            }
        }
    }
}

/*
 * Reflection helpers that return names as strings. They list the public instance fields or methods
 * declared on T, optionally followed by those declared on T's immediate base type, or the member
 * names of an enum. Ancestors beyond the direct base type are never visited.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Collections.Generic;

namespace Garbebex.Bug
{
    public static class Utilitys
    {
        public static List<string> GetStringVariableOfClass<T>(bool includeBaseClass)
        {
            List<string> props = new List<string>();

            // DeclaredOnly excludes inherited members, so base-class fields appear only through
            // the includeBaseClass branch below.
            FieldInfo[] fieldsOfClass = typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);

            for (int i = 0; i < fieldsOfClass.Length; i++)
            {
                props.Add(fieldsOfClass[i].Name);
            }

            if (includeBaseClass)
            {
                // Looks only one level up. For a T with no base type, such as object, BaseType is
                // null and this call throws.
                fieldsOfClass = typeof(T).BaseType.GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);

                for (int i = 0; i < fieldsOfClass.Length; i++)
                {
                    props.Add(fieldsOfClass[i].Name);
                }
            }

            return props;
        }

        public static List<string> GetStringMethodOfClass<T>(bool includeBaseClass)
        {
            List<string> methods = new List<string>();

            // GetMethods also returns property accessors such as get_Name. A method overridden in
            // T and also declared in its base is listed twice when includeBaseClass is true.
            MethodInfo[] fieldsOfClass = typeof(T).GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);

            for (int i = 0; i < fieldsOfClass.Length; i++)
            {
                methods.Add(fieldsOfClass[i].Name);
            }

            if (includeBaseClass)
            {
                fieldsOfClass = typeof(T).BaseType.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);

                for (int i = 0; i < fieldsOfClass.Length; i++)
                {
                    methods.Add(fieldsOfClass[i].Name);
                }
            }

            return methods;
        }

        public static string[] GetStringOfTypes<T>()
        {
            // Throws ArgumentException when T is not an enum.
            return Enum.GetNames(typeof(T));
        }

        public static string[] GetStringOfType<T>()
        {
            // The names are built from values rather than read directly, so when two enum names
            // share a value the same name can appear twice, unlike GetStringOfTypes.
            return Enum.GetValues(typeof(T)).Cast<Enum>().Select(v => v.ToString()).ToArray();
        }
    }
}

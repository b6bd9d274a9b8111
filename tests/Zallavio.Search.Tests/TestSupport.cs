using System;
using System.IO;
using System.Reflection;

namespace Zallavio.Search.Tests
{
    // What the desktop tests share: a new folder, and reaching a form's own fields and handlers.
    static class TestSupport
    {
        public static string NewDir(string prefix)
        {
            string dir = Path.Combine(Path.GetTempPath(), prefix + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        public static T Field<T>(object o, string name)
        {
            // GetField with NonPublic does not return private fields declared on a base type, so
            // each type up the chain is asked in turn.
            for (Type t = o.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (f != null) return (T)f.GetValue(o);
            }
            throw new MissingFieldException(name);
        }

        public static object Call(object o, string name, params object[] args)
        {
            // An overloaded name makes GetMethod throw AmbiguousMatchException, and exceptions
            // from the handler arrive wrapped in TargetInvocationException.
            return o.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(o, args);
        }
    }
}

using System;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.Loader;

namespace Weltavex.Tests
{
    // The scripts keep static state for the life of a process, so each scene runs in a load context of its own.
    public static class Isolated
    {
        private static readonly string[] _Fresh = { "Stubs", "Weltavex", "Example", "Weltavex.Tests" };

        public static void Run<T>(string method)
        {
            var context = new Context();
            var type = context.LoadFromAssemblyName(typeof(T).Assembly.GetName()).GetType(typeof(T).FullName);
            try
            {
                type.GetMethod(method, BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }

        private class Context : AssemblyLoadContext
        {
            protected override Assembly Load(AssemblyName name)
            {
                return Array.IndexOf(_Fresh, name.Name) < 0 ? null : LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, name.Name + ".dll"));
            }
        }
    }
}

using System;
using System.Configuration;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Web;

namespace Tests
{
    /// <summary>
    /// Outside ASP.NET, Mono's System.Web puts in ConfigurationManager a web configuration that can't read App.config:
    /// a test class with this fixture reads App.config's settings while it runs, and hands the web one back after.
    /// </summary>
    public sealed class AppConfig : IDisposable
    {
        readonly object _web;

        public AppConfig()
        {
            RuntimeHelpers.RunClassConstructor(typeof(HttpRuntime).TypeHandle);
            _web = Change(Activator.CreateInstance(typeof(ConfigurationManager).Assembly.GetType("System.Configuration.ClientConfigurationSystem"), true));
        }

        static object Change(object system)
        {
            return typeof(ConfigurationManager).GetMethod("ChangeConfigurationSystem", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new[] { system });
        }

        public void Dispose()
        {
            Change(_web);
        }
    }
}

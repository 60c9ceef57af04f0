using System;
using System.Collections.ObjectModel;
using System.Net.Http;
using System.Reflection;
using System.Runtime.CompilerServices;
using Quasania.Core.Classes;
using Quasania.Core.Controllers;
using Quasania.Core.DataProviders.Common;

namespace Quasania.Tests
{
    /// <summary>
    /// What an exchange client and the log need here, where WPF does not load: the client is made
    /// without its constructor (its trading options hold WPF types) with the collections and locks
    /// of the client and its bases made as their field initializers make them, and the log's list
    /// is made without the WPF collection binding of its constructor.
    /// </summary>
    internal static class ClientsWithoutWpf
    {
        public static T Create<T>() where T : CommonClient
        {
            var client = (T)RuntimeHelpers.GetUninitializedObject(typeof(T));
            for (var declaring = typeof(T); declaring != typeof(object); declaring = declaring.BaseType!)
            {
                foreach (var field in declaring.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var type = field.FieldType;
                    if (field.GetValue(client) == null
                        && (type == typeof(object) || type.IsGenericType && type.Namespace!.StartsWith("System.Collections")))
                    {
                        field.SetValue(client, Activator.CreateInstance(type));
                    }
                }
            }

            return client;
        }

        /// <summary>The client as above, its REST requests sent through the given handler.</summary>
        public static T Create<T>(HttpMessageHandler handler) where T : CommonClient
        {
            var client = Create<T>();
            typeof(CommonClient).GetField("_requestClient", BindingFlags.Instance | BindingFlags.NonPublic)!
                .SetValue(client, new RequestClient(new HttpClient(handler)));
            return client;
        }

        public static void UseLogWithoutWpf()
        {
            var instance = typeof(LogController).GetField("instance", BindingFlags.Static | BindingFlags.NonPublic)!;
            lock (instance)
            {
                if (instance.GetValue(null) != null)
                {
                    return;
                }

                var log = (LogController)RuntimeHelpers.GetUninitializedObject(typeof(LogController));
                log.LogList = new ObservableCollection<LogMessage>();
                typeof(LogController).GetField("syncRoot", BindingFlags.Instance | BindingFlags.NonPublic)!.SetValue(log, new object());
                instance.SetValue(null, log);
            }
        }
    }
}

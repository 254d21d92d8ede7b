// Stand-in for the remote-communication library: one TCP connection to the service, with a plain
// line protocol. A call is sent as "call|send <method> <arg>...": "call" waits for the line that
// holds its result (empty for void); "send" (a void method whose name ends in Async) gets none.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;

using BSAG.IOCTalk.Common.Interface.Communication;

namespace BSAG.IOCTalk.Communication.Common.Factory
{
    /// <summary>
    /// Each interface call on a proxy from CreateProxy reaches Invoke, which holds the lock from
    /// writing the line to reading its answer, so callers sharing one connection never take each
    /// other's replies; end of stream while waiting becomes an IOException.
    /// </summary>
    public class TcpCommunicationService : IGenericCommunicationService
    {
        private readonly object syncRoot = new object();
        private readonly TcpClient client;
        private readonly StreamReader reader;
        private readonly StreamWriter writer;

        public TcpCommunicationService(string host, int port)
        {
            client = new TcpClient(host, port);
            reader = new StreamReader(client.GetStream());
            writer = new StreamWriter(client.GetStream()) { AutoFlush = true };
        }

        public object CreateProxy(Type interfaceType)
        {
            MethodInfo create = typeof(DispatchProxy).GetMethod("Create", Type.EmptyTypes).MakeGenericMethod(interfaceType, typeof(RemoteProxy));
            RemoteProxy proxy = (RemoteProxy)create.Invoke(null, null);
            proxy.Connection = this;
            return proxy;
        }

        public object Invoke(MethodInfo method, object[] args)
        {
            bool wait = method.ReturnType != typeof(void) || !method.Name.EndsWith("Async");
            string line = string.Join(" ", new[] { wait ? "call" : "send", method.Name }
                .Concat(args.Select(a => Convert.ToString(a, CultureInfo.InvariantCulture))));

            lock (syncRoot)
            {
                writer.WriteLine(line);
                if (!wait)
                {
                    return null;
                }

                string answer = reader.ReadLine();
                if (answer == null)
                {
                    throw new IOException("The connection to the service is lost.");
                }
                if (method.ReturnType == typeof(void))
                {
                    return null;
                }
                return Convert.ChangeType(answer, method.ReturnType, CultureInfo.InvariantCulture);
            }
        }

        public void Shutdown()
        {
            client.Close();
        }

        public class RemoteProxy : DispatchProxy
        {
            public TcpCommunicationService Connection { get; set; }

            protected override object Invoke(MethodInfo targetMethod, object[] args)
            {
                return Connection.Invoke(targetMethod, args);
            }
        }
    }
}

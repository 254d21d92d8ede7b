// Stand-in for the remote performance test service, which cannot be had here. Listens on
// 127.0.0.1 at the port of src/App.config, runs each call of a client on its own
// IPerformanceTestService, answers the calls that wait ("call") with their result, and prints
// on disconnect how many calls that client made. The line protocol is that of stubs/IOCTalk.
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Reflection;

using SampleCommunication.Common;

TcpListener listener = new TcpListener(IPAddress.Loopback, 52100);
listener.Start();
Console.WriteLine("Listening on 127.0.0.1:52100");

while (true)
{
    TcpClient client = await listener.AcceptTcpClientAsync();
    _ = Task.Run(() => Serve(client));
}

static void Serve(TcpClient client)
{
    PerformanceTestService service = new PerformanceTestService();
    using (client)
    using (StreamReader reader = new StreamReader(client.GetStream()))
    using (StreamWriter writer = new StreamWriter(client.GetStream()) { AutoFlush = true })
    {
        try
        {
            string? line;
            while ((line = reader.ReadLine()) != null)
            {
                string[] parts = line.Split(' ');
                MethodInfo method = typeof(IPerformanceTestService).GetMethod(parts[1])!;
                object?[] args = method.GetParameters()
                    .Select((p, i) => Convert.ChangeType(parts[i + 2], p.ParameterType, CultureInfo.InvariantCulture))
                    .ToArray();
                object? result = method.Invoke(service, args);
                if (parts[0] == "call")
                {
                    writer.WriteLine(Convert.ToString(result, CultureInfo.InvariantCulture));
                }
            }
        }
        catch (IOException)
        {
            // a reset connection is a disconnect too
        }
    }
    Console.WriteLine("Client disconnected after {0} calls", service.CallCount);
}

class PerformanceTestService : IPerformanceTestService
{
    public long CallCount { get; private set; }

    public void OnPerformanceTest(long number)
    {
        CallCount++;
    }

    public void OnPerformanceTestAsync(long number)
    {
        CallCount++;
    }
}

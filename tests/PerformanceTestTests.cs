/*
 * Starts the stub service as a child process, runs the client's startup through IOCTalkLoader, and
 * checks the outcome from the lines the service prints to its redirected output. The proxy is read
 * back from ClientViewModel.Instance, where ClientSession's constructor registers the session the
 * loader creates.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;

using BSAG.IOCTalk.Common.Interface.Communication;
using BSAG.IOCTalk.Communication.Common.Factory;
using SampleCommunication.Common;
using SampleCommunicationClient.Implementation.ViewModel;
using Xunit;

namespace SampleCommunicationClient.Tests
{
    /// <summary>
    /// The performance test window's path, short of the window: App's startup, the remote calls, App's exit.
    /// </summary>
    public class PerformanceTestTests
    {
        [Fact]
        public void RemoteCallsReachTheService()
        {
            Process service = StartService();
            try
            {
                IList<IGenericCommunicationService> communicationServices = IOCTalkLoader.InitFromAppConfig();
                IPerformanceTestService testService = ClientViewModel.Instance.ClientSession.PerformanceTestService;

                // The 500 Async calls return without waiting for a reply, while each of the 300
                // later calls waits for one, so once the last returns the service has handled all
                // 800 lines in order on this connection.
                for (int i = 0; i < 500; i++)
                {
                    testService.OnPerformanceTestAsync(i);
                }
                for (int i = 0; i < 300; i++)
                {
                    testService.OnPerformanceTest(i);
                }
                // Closing the connection ends the service's read loop, which then prints its
                // count; ReadLine blocks until that line arrives, the Listening line having been
                // read already in StartService.
                communicationServices[0].Shutdown();

                Assert.Equal("Client disconnected after 800 calls", service.StandardOutput.ReadLine());
            }
            finally
            {
                service.Kill();
            }
        }

        [Fact]
        public void StartupAndCallsFailWithoutTheService()
        {
            // With no service started, the TcpClient constructor cannot connect and throws before
            // any session is created.
            Assert.ThrowsAny<SocketException>(() => IOCTalkLoader.InitFromAppConfig());

            Process service = StartService();
            IList<IGenericCommunicationService> communicationServices = IOCTalkLoader.InitFromAppConfig();
            // Waiting for the exit ensures the service's end of the socket is gone, so the call's
            // write or its read of the answer fails with IOException.
            service.Kill();
            service.WaitForExit();

            Assert.Throws<IOException>(() => ClientViewModel.Instance.ClientSession.PerformanceTestService.OnPerformanceTest(1));
            communicationServices[0].Shutdown();
        }

        private static Process StartService()
        {
            ProcessStartInfo start = new ProcessStartInfo("dotnet", "PerformanceTestService.dll")
            {
                WorkingDirectory = AppContext.BaseDirectory,
                RedirectStandardOutput = true,
            };
            Process service = Process.Start(start);
            // Reading the first line blocks until the service has started listening, so the client
            // never tries to connect too early.
            Assert.StartsWith("Listening", service.StandardOutput.ReadLine());
            return service;
        }
    }
}

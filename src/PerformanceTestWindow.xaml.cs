using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Threading;
using System.Diagnostics;

using SampleCommunicationClient.Implementation.ViewModel;
using SampleCommunication.Common;

namespace SampleCommunicationClient
{
    /// <summary>
    /// Interaction logic for PerformanceTestWindow.xaml
    /// </summary>
    public partial class PerformanceTestWindow : Window
    {
        private int remoteInvokeCount;
        private bool isAsyncTest;
        private TimeSpan testDuration;

        public PerformanceTestWindow()
        {
            InitializeComponent();
        }

        private void ButtonStart_Click(object sender, RoutedEventArgs e)
        {
            // Blocks a second start while the worker thread reads the fields below;
            // OnPerfTestFinished or DisplayError enables the window again.
            this.IsEnabled = false;

            // Inputs are copied into fields here, so the worker thread never reads the controls,
            // which belong to the UI thread.
            if (!int.TryParse(TextBoxRemoteInvokeCount.Text, out remoteInvokeCount))
            {
                DisplayError("Invalid remote invoke count");
                return;
            }
            // IsChecked is a nullable bool; when it is null the previous value of isAsyncTest is
            // kept.
            if (CheckBoxAsyncCall.IsChecked != null)
                isAsyncTest = (bool)CheckBoxAsyncCall.IsChecked;

            LabelResultInfo.Content = "Please wait...";              

            // execute the performance test in an own thread
            Thread performanceTestThread = new Thread(this.PerformanceTestThread);
            performanceTestThread.Start();
        }

        private void PerformanceTestThread()
        {
            try
            {
                // get the divided performance test service, which is registered at the IOCTalk infrastructure.
                // The communication layer will dispatch the method call to the server.
                IPerformanceTestService testService = ClientViewModel.Instance.ClientSession.PerformanceTestService;

                // start the performance test
                Stopwatch stopWatch = Stopwatch.StartNew();

                // Async calls are issued without waiting, so the measured time covers issuing
                // them, not waiting for each one.
                if (isAsyncTest == true)
                {
                    for (int i = 0; i < remoteInvokeCount; i++)
                    {
                        testService.OnPerformanceTestAsync(i);
                    }
                }
                else
                {
                    for (int i = 0; i < remoteInvokeCount; i++)
                    {
                        testService.OnPerformanceTest(i);
                    }
                }

                // stop the performance test
                stopWatch.Stop();
                testDuration = stopWatch.Elapsed;

                OnPerfTestFinished();
            }
            catch (Exception ex)
            {
                // An exception left uncaught on this worker thread would end the process, so its
                // text is shown in the window instead.
                DisplayError(ex.ToString());
            }
        }

        /// <summary>
        /// May be called from the worker thread; it posts itself to the UI thread and does its work
        /// only there.
        /// </summary>
        private void OnPerfTestFinished()
        {
            // check access to continue in the ui thread
            if (this.Dispatcher.CheckAccess() == true)
            {
                // display the results
                this.IsEnabled = true;

                StringBuilder resultInfoBuilder = new StringBuilder();
                resultInfoBuilder.AppendLine("Performance Test Results");
                resultInfoBuilder.AppendLine();
                
                resultInfoBuilder.AppendFormat("Invoke Count: {0}", this.remoteInvokeCount);
                resultInfoBuilder.AppendLine();
                resultInfoBuilder.AppendFormat("Elapsed time: {0}", testDuration);
                resultInfoBuilder.AppendLine();

                // Floating-point division, for example 10000 calls in 2.5 s gives 4000. A zero
                // duration gives infinity or NaN, not an exception.
                double callsPerSecond = remoteInvokeCount / testDuration.TotalSeconds;
                resultInfoBuilder.AppendFormat("Calls per second: {0:N0}", callsPerSecond);

                LabelResultInfo.Content = resultInfoBuilder.ToString();                
            }
            else
            {
                // no ui part, continue in the ui thread...
                this.Dispatcher.BeginInvoke(new Action(this.OnPerfTestFinished));
            }
        }

        /// <summary>
        /// Same pattern: the label is only set on the UI thread.
        /// </summary>
        private void DisplayError(string error)
        {
            // check access to continue in the ui thread
            if (this.Dispatcher.CheckAccess() == true)
            {
                this.IsEnabled = true;
                LabelResultInfo.Content = error;
            }
            else
            {
                // no ui part, continue in the ui thread...
                this.Dispatcher.BeginInvoke(new Action<string>(this.DisplayError), error);
            }
        }      
    }
}

/*
 * Starts the client's communication services from the application configuration at startup and
 * shuts each one down on exit; OnExit walks the list that OnStartup stored.
 */
using System.Collections.Generic;
using System.Windows;

using BSAG.IOCTalk.Communication.Common.Factory;
using BSAG.IOCTalk.Common.Interface.Communication;

namespace SampleCommunicationClient
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        private IList<IGenericCommunicationService> communicationServices;

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            communicationServices = IOCTalkLoader.InitFromAppConfig();
        }

        protected override void OnExit(ExitEventArgs e)
        {
            // Skips shutdown when OnStartup never assigned the list.
            if (communicationServices != null)
            {
                foreach (IGenericCommunicationService c in communicationServices)
                {
                    c.Shutdown();
                }
            }

            base.OnExit(e);
        }
    }
}

using SampleCommunicationClient.Implementation.ViewModel;
using SampleCommunication.Common;

namespace SampleCommunicationClient.Implementation
{
    /// <summary>
    /// Created by the communication layer (see App.config), which gives each service property a remote proxy.
    /// </summary>
    public class ClientSession
    {
        public ClientSession()
        {
            ClientViewModel.Instance.ClientSession = this;
        }

        public IPerformanceTestService PerformanceTestService { get; set; }
    }
}

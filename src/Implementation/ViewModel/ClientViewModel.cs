namespace SampleCommunicationClient.Implementation.ViewModel
{
    public class ClientViewModel
    {
        public static ClientViewModel Instance { get; } = new ClientViewModel();

        /// <summary>
        /// The session that the communication layer created; it holds the remote services.
        /// </summary>
        public ClientSession ClientSession { get; set; }
    }
}

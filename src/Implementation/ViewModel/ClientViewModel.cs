namespace SampleCommunicationClient.Implementation.ViewModel
{
    public class ClientViewModel
    {
        private static readonly ClientViewModel instance = new ClientViewModel();

        public static ClientViewModel Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// The session that the communication layer created; it holds the remote services.
        /// </summary>
        public ClientSession ClientSession { get; set; }
    }
}

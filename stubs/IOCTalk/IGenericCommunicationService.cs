// Stand-in for the remote-communication library: a connection that the loader opened.
namespace BSAG.IOCTalk.Common.Interface.Communication
{
    public interface IGenericCommunicationService
    {
        /// <summary>
        /// Closes the connection.
        /// </summary>
        void Shutdown();
    }
}

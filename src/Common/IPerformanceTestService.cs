namespace SampleCommunication.Common
{
    /// <summary>
    /// The remote performance test service; the client calls it through the communication layer.
    /// </summary>
    public interface IPerformanceTestService
    {
        void OnPerformanceTest(long number);

        void OnPerformanceTestAsync(long number);
    }
}

/*
 * Contract for a byte-level printer connection: it opens and closes, writes bytes, reads what
 * arrives, or sends and collects a reply up to an optional terminator string, with settable read
 * and wait timings.
 */
namespace LinkOS.Plugin.Abstractions
{
  public interface IConnection
  {
    bool IsConnected { get; }
    int MaxTimeoutForRead { get; set; }
    int TimeToWaitForMoreData { get; set; }
    int TimeToWaitAfterWrite { get; set; }
    int TimeToWaitAfterRead { get; set; }
    int BytesAvailable();
    void Close();
    void Initialize(string connectionString);
    void Open();
    byte[] Read();
    byte[] SendAndWaitForResponse(byte[] dataToSend, int initialResponseTimeout, int responseCompletionTimeout, string terminator = null);
    void WaitForData(int maxTimeout);
    void Write(byte[] data);
  }
}

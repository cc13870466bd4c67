/*
 * Contract for the device's name, id and IP address, and for closing the app.
 */
namespace SolveTro.Contracts.Data
{
    public interface IDeviceService
    {
        string GetDeviceName();
        string GetDeviceID();
        string GetIpAddress();
        void CloseApplication();
    }
}

// Stand-in for Prism.Forms (not served here): the dialog and device service types the app names (no members are called).
namespace Prism.Services
{
    public interface IPageDialogService
    {
    }

    public interface IDeviceService
    {
    }
}

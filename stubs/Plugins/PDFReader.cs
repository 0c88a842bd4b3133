// Stand-in for the BrivaVik PDF reader plug-in: opening a document prints what the device would show
// via Device.Show and does nothing more.
using UnityEngine.Headless;

namespace BrivaVik
{
    public static class PDFReader
    {
        public static void OpenDocLocalNative(string path)
        {
            Device.Show("open pdf " + DeviceFile.Describe(path));
        }
    }
}

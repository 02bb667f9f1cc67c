/*
 * An ObservableCollection of UsbDeviceItem, which raises CollectionChanged on adds and removals.
 */
using System.Collections.ObjectModel;

namespace USBIPCommonLibrary
{ 
    public class UsbDeviceItems : ObservableCollection<UsbDeviceItem>
    {

    }
}

/*
 * Wraps a UsbDevice for a data-bound view, raising property-change notice when the button image
 * changes. Three commands forward clicks to an IUsbDeviceItemAction. After the left or right
 * command, and once in the constructor, NotifyChanged recomputes status and image from the
 * device's binding flag and sets which command is enabled. Name, BusId, Using and PortId read and
 * write the wrapped device directly.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;

namespace USBIPCommonLibrary
{
    public class UsbDeviceItem : INotifyPropertyChanged
    {
        /// <summary>
        /// Pack URIs into the application's resources; UpdateStatus assigns one of these to
        /// ImageButtonName.
        /// </summary>
        public static string OFF_IMAGE = "pack://application:,,,/usb_off_.png";
        public static string ON_IMAGE = "pack://application:,,,/usb_on_.png";
        public static readonly int OFF = 1;
        public static readonly int ON = 2;
        private string _imageFileName;
        public string ImageButtonName
        {
            get { return _imageFileName; }
            set
            {
                _imageFileName = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ImageButtonName)));
            }
        }
        private int status;
        private UsbDevice usbDevice;
        private ICommand leftCommand;
        private ICommand rightCommand;
        private readonly IUsbDeviceItemAction actions;
        private ICommand doubleClickCommand;

        public UsbDeviceItem() : this(new UsbDevice(), null) { }

        public UsbDeviceItem(UsbDevice usbDevice) : this(usbDevice, null) { }

        public UsbDeviceItem(IUsbDeviceItemAction actions) : this(new UsbDevice(), actions) { }

        public UsbDeviceItem(UsbDevice usbDevice, IUsbDeviceItemAction actions)
        {
            this.usbDevice = usbDevice;
            this.actions = actions;
            this.leftCommand = new GeneralDelegateCommand(LeftCommandAction);
            this.rightCommand = new GeneralDelegateCommand(RightCommandAction);
            this.doubleClickCommand = new GeneralDelegateCommand(DoubleClickCommandAction);
            // Sets Status, image and command enablement from the initial binding flag before any
            // command can run.
            NotifyChanged();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Status and image follow only Using; setting Using does not call this, so they change
        /// only when NotifyChanged runs.
        /// </summary>
        private void UpdateStatus()
        {
            if (Using)
            {
                Status = ON;
                ImageButtonName = ON_IMAGE;
            }
            else
            {
                Status = OFF;
                ImageButtonName = OFF_IMAGE;
            }
        }

        public int Status
        {
            get { return status; }
            set { status = value; }
        }

        public string Name
        {
            get { return usbDevice.Name; }
            set { usbDevice.Name = value; }
        }

        public string BusId
        {
            get { return usbDevice.BusId; }
            set { usbDevice.BusId = value; }
        }

        public bool Using
        {
            get { return usbDevice.IsBinded; }
            set { usbDevice.IsBinded = value; }
        }

        public string Description
        {
            // The x4 format pads each id to four hex digits and ToUpper capitalises them, so
            // VendorId 0x1a2b and ProductId 0xc give "VID_1A2B&PID_000C".
            get { return string.Format("VID_{0:x4}&PID_{1:x4}", usbDevice.VendorId, usbDevice.ProductId).ToUpper(); }
        }

        public virtual ICommand LeftCommand
        { 
            get { return this.leftCommand; } 
        }

        public ICommand RightCommand
        { 
            get { return this.rightCommand; } 
        }

        /// <summary>
        /// Reads Status, so it reflects Using as of the last NotifyChanged rather than the live
        /// flag.
        /// </summary>
        public bool CanExecuteOfRightButton()
        {
            return Status == ON;
        }

        private void LeftCommandAction(object o)
        {
            actions.LeftCommandAction(this);
            // Refreshes after the action so the image and command enablement show any change the
            // action made to Using.
            NotifyChanged();
        }

        private void RightCommandAction(object o)
        {
            actions.RightCommandAction(this);
            NotifyChanged();
        }

        private void DoubleClickCommandAction(object o)
        {
            // Unlike the other two handlers, this one does not call NotifyChanged, so status and
            // image stay as they were.
            actions.DoubleClickCommandAction(this);
        }
            
        private void NotifyChanged()
        {
            // Must run first, because both enablement values below read the Status it sets; the
            // left command is enabled only when off and the right only when on, so exactly one is
            // enabled.
            UpdateStatus();
            (this.leftCommand as GeneralDelegateCommand).FireChanged(!CanExecuteOfRightButton());
            (this.rightCommand as GeneralDelegateCommand).FireChanged(CanExecuteOfRightButton());
        }

        public ICommand DoubleClickCommand
        {
            get { return this.doubleClickCommand; }
        }

        public int PortId 
        {
            get { return usbDevice.PortId; } 
            set { usbDevice.PortId = value; } 
        }

        public override bool Equals(object obj)
        {
            // A UsbDevice argument is compared through the wrapped device's Equals; any other
            // argument falls back to the base Equals.
            if (obj != null && obj.GetType() == typeof(UsbDevice))
            {
                return usbDevice.Equals(obj);
            }
            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            // Combines the BusId and Name hashes; the default string comparer gives zero for a
            // null value.
            var hashCode = -2030050305;
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(BusId);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Name);
            return hashCode;
        }
    }
}

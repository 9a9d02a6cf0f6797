// Stand-in for Managed DirectX's DirectInput (Microsoft.DirectX.DirectInput), which is Windows
// only: a device stand-in reporting one attached game controller with a few buttons, one hat and
// two sticks, all released and centred. Only a test's own call (SetButton, SetPointOfView)
// changes its state.
using System;
using System.Collections.Generic;

namespace Microsoft.DirectX.DirectInput
{
    public enum DeviceClass
    {
        GameControl = 4
    }

    public enum EnumDevicesFlags
    {
        AttachedOnly = 1
    }

    public enum DeviceDataFormat
    {
        Joystick = 3
    }

    public class DeviceInstance
    {
        public Guid InstanceGuid;
    }

    public class DeviceCaps
    {
        public int NumberButtons;
        public int NumberPointOfViews;
        public int NumberAxes;
    }

    public class JoystickState
    {
        // Axes run from 0 to 65535; a hat reports -1 when centred, else its angle in hundredths of
        // a degree clockwise from up.
        public const int AxisCentre = 32767;
        public int X = AxisCentre, Y = AxisCentre, Rx = AxisCentre, Ry = AxisCentre;
        internal byte[] buttons = new byte[4];
        internal int[] pointOfViews = { -1 };

        public byte[] GetButtons()
        {
            return (byte[])buttons.Clone();
        }

        public int[] GetPointOfView()
        {
            return (int[])pointOfViews.Clone();
        }

        internal JoystickState copy()
        {
            JoystickState state = (JoystickState)MemberwiseClone();
            state.buttons = GetButtons();
            state.pointOfViews = GetPointOfView();
            return state;
        }
    }

    public static class Manager
    {
        internal static readonly DeviceInstance attachedPad = new DeviceInstance { InstanceGuid = Guid.NewGuid() };

        public static IEnumerable<DeviceInstance> GetDevices(DeviceClass deviceClass, EnumDevicesFlags flags)
        {
            if (deviceClass == DeviceClass.GameControl)
                yield return attachedPad;
        }
    }

    public class Device
    {
        // The state of the one attached pad, shared by every Device opened on it.
        static readonly JoystickState padState = new JoystickState();
        bool dataFormatSet;
        bool acquired;

        public Device(Guid instanceGuid)
        {
            if (instanceGuid != Manager.attachedPad.InstanceGuid)
                throw new ArgumentException("no such device");
            Caps = new DeviceCaps { NumberButtons = padState.buttons.Length, NumberPointOfViews = padState.pointOfViews.Length, NumberAxes = 4 };
        }

        public DeviceCaps Caps { get; private set; }

        public void SetDataFormat(DeviceDataFormat format)
        {
            dataFormatSet = format == DeviceDataFormat.Joystick;
        }

        public void Acquire()
        {
            if (!dataFormatSet)
                throw new InvalidOperationException("data format not set");
            acquired = true;
        }

        public void Poll()
        {
            if (!acquired)
                throw new InvalidOperationException("device not acquired");
        }

        public JoystickState CurrentJoystickState
        {
            get
            {
                return padState.copy();
            }
        }

        // Test hooks: press or release a button, push the hat (-1 centres it).
        public static void SetButton(int button, bool down)
        {
            padState.buttons[button] = (byte)(down ? 0x80 : 0);
        }

        public static void SetPointOfView(int angle)
        {
            padState.pointOfViews[0] = angle;
        }
    }
}

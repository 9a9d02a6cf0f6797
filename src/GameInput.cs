using System;
using Microsoft.DirectX;
using Microsoft.DirectX.DirectInput;

class GameInput
{
  public Device joystickDevice;
  public int npov,naxes,nbuttons;
  public bool [] buttons;
  public bool [] buttonsReq;
  public int [] povs;
  public int padang;
  public int lastpadx,lastpady;
  public int lastpadx2,lastpady2;
  public int lastpadx3,lastpady3;
  public int padx,pady;
  public int padx2,pady2;
  public int padx3,pady3;
  public int paddx,paddy;
  public bool initOk;

  /// <summary>
  /// Opens the first attached game controller and reads how many buttons, hats and axes it has.
  /// </summary>
  public GameInput()
  {
    foreach(DeviceInstance instance in Manager.GetDevices(DeviceClass.GameControl,EnumDevicesFlags.AttachedOnly))
    {
      joystickDevice=new Device(instance.InstanceGuid);
      joystickDevice.SetDataFormat(DeviceDataFormat.Joystick);
      joystickDevice.Acquire();
      nbuttons=joystickDevice.Caps.NumberButtons;
      npov=joystickDevice.Caps.NumberPointOfViews;
      naxes=joystickDevice.Caps.NumberAxes;
      initOk=true;
      break;
    }

    buttons=new bool[nbuttons];
    buttonsReq=new bool[nbuttons];
    povs=new int[npov];
  }

  /// <summary>
  /// Reads the pad: a button going down requests a start; each new push of the hat or a stick to
  /// one side adds one step, and holding it adds no more.
  /// </summary>
  public void Poll()
  {
    int i;

    if(!initOk)
    {
      return;
    }

    joystickDevice.Poll();
    JoystickState state=joystickDevice.CurrentJoystickState;

    byte[] pressed=state.GetButtons();
    for(i=0;i<nbuttons;i++)
    {
      bool down=(pressed[i] & 0x80) != 0;
      if(down && !buttons[i])
      {
        buttonsReq[i]=true;
      }
      buttons[i]=down;
    }

    Array.Copy(state.GetPointOfView(),povs,npov);
    padx=0;
    pady=0;
    // The hat reports -1 when centred, else its angle in hundredths of a degree clockwise from up.
    if(npov > 0 && povs[0] >= 0)
    {
      padang=povs[0];
      padx=(int)Math.Round(Math.Sin(padang*Math.PI/18000));
      pady=-(int)Math.Round(Math.Cos(padang*Math.PI/18000));
    }

    padx2=axisDir(state.X);
    pady2=axisDir(state.Y);
    padx3=axisDir(state.Rx);
    pady3=axisDir(state.Ry);

    paddx+=newPush(padx,ref lastpadx)+newPush(padx2,ref lastpadx2)+newPush(padx3,ref lastpadx3);
    paddy+=newPush(pady,ref lastpady)+newPush(pady2,ref lastpady2)+newPush(pady3,ref lastpady3);
  }

  // An axis runs from 0 to 65535; past a quarter of the way from the centre it counts as a push.
  static int axisDir(int axis)
  {
    return Math.Sign((axis-32767)/16384);
  }

  static int newPush(int pad,ref int lastpad)
  {
    int step=(pad != lastpad) ? pad : 0;
    lastpad=pad;
    return step;
  }
  
  public void clear()
  {
    int i;

    for(i=0;i<nbuttons;i++)
    {
      buttonsReq[i]=false;
    }

    paddx=0;
    paddy=0;
  }

  /// <summary>
  /// Returns the horizontal delta gathered since the last pop and resets it, so each movement is
  /// applied exactly once.
  /// </summary>
  public int popPaddx()
  {
    int x=paddx;
    paddx=0;
    return(x);
  }

  public int popPaddy()
  {
    int y=paddy;
    paddy=0;
    return(y);
  }

  /// <summary>
  /// Clears every pending button request, not just the first one found, so a multi-button press
  /// yields a single start.
  /// </summary>
  public bool popStartReq()
  {
    int i;
    bool req=false;

    for(i=0;i<nbuttons;i++)
    {
      if(buttonsReq[i] == true)
      {
        req=true;
        buttonsReq[i]=false;
      }  
    }

    return(req);
  }

}

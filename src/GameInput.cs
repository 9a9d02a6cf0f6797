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

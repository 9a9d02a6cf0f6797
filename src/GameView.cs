/*
 * Draws each frame into an off-screen bitmap sized to the form's picture box, then copies the
 * bitmap to the screen in one call. Layout rectangles are fractions of the unit square, turned
 * into pixels by Module1.virtToReal with screensize. A 250 ms timer toggles flashon, and update
 * uses it for blinking text, containers and guide arrows. Depending on the game mode, update picks
 * a list of messages and shows the one at model.displayn; once displayn runs past the list, it
 * resets it and asks the model to advance the mode. createView must run before update, because it
 * makes the form and calls resize, which builds the bitmap and graphics.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

class GameView:GameObserver, IDisposable
{

 public SepaRate.MainForm mainForm;

    GameModelInterface model;
    GameControllerInterface controller;

 private System.Windows.Forms.Timer flashTimer;

    /// <summary>
    /// Picture size minus one, set by resize and passed to every drawing call and to virtToReal.
    /// </summary>
    Point screensize;

 /// <summary>
 /// maing paints on the picture box, and g paints into bitmap; drawing the whole frame into g first
 /// means the screen only ever receives a finished frame.
 /// </summary>
 Graphics maing;
 Bitmap bitmap;
 Graphics g;

 RectangleF scoreRect;
 RectangleF levelRect;
 RectangleF textRect;
 RectangleF objRedRect,objYelRect,objBlueRect;

 public GameView(GameModelInterface model0, GameControllerInterface controller0)
 {
    model=model0;
    controller=controller0;
    // Registers as the model's game observer; update and playSound are this class's overrides for
    // it.
    model.registerGameObserver(this);

    // layout in the virtual unit square
    scoreRect=new RectangleF(0.02f,0.02f,0.3f,0.15f);
    levelRect=new RectangleF(0.68f,0.02f,0.3f,0.15f);
    textRect=new RectangleF(0f,0.36f,1f,0.22f);
    objRedRect=new RectangleF(0.7f,0.17f,0.28f,0.06f);
    objYelRect=new RectangleF(0.7f,0.24f,0.28f,0.06f);
    objBlueRect=new RectangleF(0.7f,0.31f,0.28f,0.06f);
    // The area for the button hint picture, at the left end of the message band.
    xbox360rect=new RectangleF(0.02f,0.38f,0.14f,0.14f);

    flashTimer=new System.Windows.Forms.Timer();
    flashTimer.Interval=250;
    flashTimer.Tick+=flashTimer_Tick;
    flashTimer.Start();

    // Each load returns whether it worked, and the flag is checked before the file is used, so a
    // missing picture is not drawn and a missing sound is not played.
    xbox360leftrightOk=loadPicture("hint_leftright.png",out xbox360leftright);
    xbox360startOk=loadPicture("hint_start.png",out xbox360start);
    liqmoveSoundOk=loadSound("liqmove.wav",out liqmoveSound);
    liqoverflowSoundOk=loadSound("liqoverflow.wav",out liqoverflowSound);
    startSoundOk=loadSound("start.wav",out startSound);
    gameoverSoundOk=loadSound("gameover.wav",out gameoverSound);
 }

 // Pictures and sounds are files in the media folder beside the exe; a missing one is left out.
 static string mediaPath(String name)
 {
    return System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory,"media",name);
 }

 static bool loadPicture(String name, out Bitmap picture)
 {
    picture=null;
    try
    {
      // The Bitmap constructor throws if the file is missing or unreadable, and the catch turns
      // that into a false result.
      picture=new Bitmap(mediaPath(name));
      return true;
    }
    catch(Exception)
    {
      return false;
    }
 }

 static bool loadSound(String name, out System.Media.SoundPlayer sound)
 {
    sound=new System.Media.SoundPlayer(mediaPath(name));
    try
    {
      // Load reads the file now, so a missing or bad file fails here instead of at its first Play.
      sound.Load();
      return true;
    }
    catch(Exception)
    {
      return false;
    }
 }

 public void createView()
 {
    mainForm = new SepaRate.MainForm(controller);
    mainForm.Show();
    // resize reads mainForm.mainPic, so it has to come after the form exists.
    resize();
 }

public void ReleaseManagedState()
{
}

protected virtual void Dispose(bool disposing) {
	if (disposing) {
		try {
			ReleaseManagedState();
		} finally {
			// The finally block disposes the timer even if ReleaseManagedState throws.
			flashTimer.Dispose();
		}
	}
}

public void Dispose()
{
    Dispose(true);
    GC.SuppressFinalize(this);
}

/// <summary>
/// Only flips the flag; the next update call shows the change.
/// </summary>
public void flashTimer_Tick(Object sender, EventArgs e)
{
    if(flashon == false)
    {
        flashon=true;
    }
    else
    {
        flashon=false;
    }
}

/// <summary>
/// Centres a block of lines in rrect and draws it one word at a time, choosing each word's brush
/// from keywords in it, with flash switching to the lighter variant.
/// </summary>
public void DrawString(String s, Font font, RectangleF rrect, bool flash)
{
  Brush fg=null;
  String word=null;
  String[] lines;
  String[] words;
  int i,j;
  SizeF stringSize;
  float totHeight;

  PointF rleft=rrect.Location;

  lines=s.Split('\n');
  totHeight=0;

  for(i=0;i<lines.Length;i++)
  {
    stringSize=g.MeasureString(lines[i],font);
    totHeight+=stringSize.Height;
  }

  rleft.Y+=(rrect.Height-totHeight)/2;

  for(i=0;i<lines.Length;i++)
  {
    words=lines[i].Split(' ');
    stringSize=g.MeasureString(lines[i],font);
    // Each line is centred on its own measured width.
    rleft.X=rrect.X+(rrect.Width-stringSize.Width)/2;

    for(j=0;j<words.Length;j++)
    {
        word=words[j];

      if(flash == true)
      {
        fg=Brushes.LightBlue;
      }
      else
      {
        fg=Brushes.DarkBlue;
      }

      // The keyword checks run in order and a later match wins; for example, "overflow!" contains
      // "over" and is drawn red, or pink while flashing.
      if(word.ToLower().Contains("red"))
      {
        if(flash == true)
        {
          // While flashing, colour words use the component's text colour in place of its normal
          // colour.
          fg=new SolidBrush(Module1.getCompTextColor(CompCode.Red));
        }
        else
        {
          fg=new SolidBrush(Module1.getCompColor(CompCode.Red));
        }
      }

      if(word.ToLower().Contains("yellow"))
      {
        if(flash == true)
        {
          fg=new SolidBrush(Module1.getCompTextColor(CompCode.Yellow));
        }
        else
        {
          fg=new SolidBrush(Module1.getCompColor(CompCode.Yellow));
        }
      }

      if(word.ToLower().Contains("blue"))
      {
        if(flash == true)
        {
          fg=new SolidBrush(Module1.getCompTextColor(CompCode.Blue));
        }
        else
        {
          fg=new SolidBrush(Module1.getCompColor(CompCode.Blue));
        }
      }

      if(word.ToLower().Contains("black"))
      {
        if(flash == true)
        {
          fg=Brushes.DarkGray;
        }
        else
        {
          fg=Brushes.Black;
        }
      }

      if(word.ToLower().Contains("white"))
      {
        if(flash == true)
        {
          fg=Brushes.White;
        }
        else
        {
          fg=Brushes.LightGray;
        }
      }

      if(word.ToLower().Contains("start") || word.ToLower().Contains("right") || word.ToLower().Contains("left") || 
         word.ToLower().Contains("game") || word.ToLower().Contains("over") || word.ToLower().Contains("colour"))
      {
        if(flash == true)
        {
          fg=Brushes.Pink;
        }
        else
        {
          fg=Brushes.Red;
        }
      }
      
      g.DrawString(word,font,fg,rleft);
      stringSize=g.MeasureString(word,font);
      rleft.X+=stringSize.Width;

      // Moves down after the last word of a line, by that word's measured height.
      if(j==words.Length-1)
      {
        rleft.Y+=stringSize.Height;
      }
    }
  }

}

public override void update()
{
    Font font;
    String[] strArr;
    Brush brush;
    StringFormat format;
    RectangleF rctmp;

    String s;

    float psize;
    float pybuff;

    bool flashtext;

    int i;

    // Nothing is drawn while the window is minimised.
    if(mainForm.WindowState==System.Windows.Forms.FormWindowState.Minimized)
    {
     return;
    }

    // Font size is a 25th of the smaller side: a 500×400 picture gives screensize 499×399 and a
    // size of 15.96.
    psize=Math.Min(screensize.X,screensize.Y);
    font=new Font(mainForm.Font.FontFamily,(psize/25));
    pybuff=font.Size/1.5f;
    brush=new SolidBrush(Color.Black);
    format=new StringFormat();

    // Stays empty in modes not listed below, such as Play without pause, so no message is drawn.
    strArr=new String[0];

    try
    {

    bool flashtextSel=false;

    g.Clear(Color.White);

    
    // Target line for the briefing; each objective is a fraction shown as a percentage by
    // multiplying by 100, and an objective of 0 leaves that colour out.
    s="Target\n";

    if(model.objRedPurity > 0)
    {
      s=s+"Red:"+model.objRedPurity*100+"% ";
    }

    if(model.objYelPurity > 0)
    {
      s=s+"Yellow:"+model.objYelPurity*100+"% ";
    }

    if(model.objBluePurity > 0)
    {
      s=s+"Blue:"+model.objBluePurity*100+"% ";
    }

    // The first matching mode wins, and the pause check comes last, so PAUSED shows only when the
    // mode is none of those listed.
    if(model.gameMode == GameMode.Idle || model.gameMode == GameMode.Demo)
    {
       strArr=new String[]{
                                  "Control flow by pressing Left / Right",
                                  "Order components by colour",
                                  "WHITE space contains nothing",
                                  "Beware of BLACK contaminant!",
                                  "Careful not to overflow!",
                                  "Press Start to play"
                                  };

    }
    else if(model.gameMode == GameMode.SelectLevel)
    {
        strArr=new String[]{
                                   "Select level by pressing Left / Right",
                                   "Confirm by pressing Start again"
                                   };

        flashtextSel=true;
       
       for(i=0; i<model.maxCont; i++)
       {
           if(i==0)
           {
             // Container labels match the controller's level mapping: container 0 shows level
             // string 0, and container 2 shows "LEVEL " with the string for level 3.
             model.cont[i].setCustString(Module1.getLevelString(i));
           }
           else
           {
             model.cont[i].setCustString("LEVEL "+Module1.getLevelString(i*2-1));
           }
       }

    }
    else if(model.gameMode == GameMode.Brief)
    {

      // Only level 0 adds the line that points to the guide arrow.
      if(model.level > 0)
      {
          strArr=new String[]{ s };
      }
      else
      {
        strArr=new String[]{
                                  s,
                                  "Move the control to the suggested position"
                                  };
      }

      flashtextSel=true;
    }
    else if(model.gameMode == GameMode.NextLevel)
    {
      strArr=new String[]{
                                "Level "+Module1.getLevelString(model.level)+" Completed!"
                                };
      flashtextSel=true;
    }
    else if(model.gameMode == GameMode.GameOver)
    {
      strArr=new String[]{
                                "GAME OVER"
                                };
    }
    else if(model.gameMode == GameMode.GameOver_Hiscore)
    {
      strArr=new String[]{
                                "GAME OVER",
                                "NEW HISCORE!"
                                };

    }
    else if(model.gameMode == GameMode.Debrief)
    {
      // Entry 0 is the header, and each recorded level takes one two-line entry after it.
      strArr=new String[model.levelPurities.size()+1];
      for(i=0; i<model.levelPurities.size(); i++)
      {
            strArr[i+1]="Level:"+Module1.getLevelString(model.levelPurities[i].level)+
                         " Score:"+model.levelPurities[i].totScore+"\n"+
                         " Red:"+model.levelPurities[i].totRedPurity*100+"%"+
                         " Yellow:"+model.levelPurities[i].totYelPurity*100+"%"+
                         " Blue:"+model.levelPurities[i].totBluePurity*100+"%";
            
      }

      strArr[0]="LEVEL TOTALS";
      

    }
    else if(model.pauseMode == true)
    {
      strArr=new String[]{
                                "PAUSED"
                                };

      flashtextSel=true;
    }


    // Paint order is feed, valve, containers, score panel, then message, so later items draw over
    // earlier ones.
    model.feed.draw(g,screensize,font,flashon);

    // On level 0, outside level selection, labels are cleared and the guide container gets a
    // blinking arrow: arrow1 while the valve is there or flashon is set, else arrow2.
    if(model.level == 0 &&  model.gameMode != GameMode.SelectLevel)
    {
            for(i=0; i<model.maxCont; i++)
            {
                model.cont[i].setCustString("");
            }

      if(model.guideCont >= 0)
      {
        if(model.gameMode == GameMode.Play || model.gameMode == GameMode.Brief || model.gameMode == GameMode.Demo)
        {
        if(model.valve.pos==model.guideCont || flashon==true)
        {
          model.cont[model.guideCont].setCustString("arrow1");
        }
        else
        {
          model.cont[model.guideCont].setCustString("arrow2");
        }
      }
      }
    }

    // The valve is drawn with the current container and the colour of the feed's top component.
    model.valve.draw(g,screensize,model.curcont,model.feed.getTopComp().color);

    for(i=0; i<model.maxCont; i++)
    {
      // Containers blink only in Play and Demo.
      if(model.gameMode == GameMode.Play || model.gameMode == GameMode.Demo)
      {
        model.cont[i].draw(g,screensize,font,flashon);
      }
      else
      {	      
        model.cont[i].draw(g,screensize,font,false);
      }
    }

    //SCORE and STATE

    if(model.gameMode != GameMode.Demo && model.gameMode != GameMode.Idle)
    {
        rctmp=Module1.virtToReal(scoreRect,screensize);
        g.DrawString("SCORE\n"+(model.getTotScore()),font,Brushes.Blue,rctmp);

        // Far alignment right-aligns the level and the objective percentages within their
        // rectangles.
        format.Alignment=StringAlignment.Far;
        format.LineAlignment=StringAlignment.Near;

        rctmp=Module1.virtToReal(levelRect,screensize);
        g.DrawString("LEVEL\n"+Module1.getLevelString(model.level),font,Brushes.Blue,rctmp,format);

        format.Alignment=StringAlignment.Far;
        format.LineAlignment=StringAlignment.Near;

        if(model.objRedPurity > 0)
        {
          brush=new SolidBrush(Module1.getCompTextColor(CompCode.Red));

          rctmp=Module1.virtToReal(objRedRect,screensize);

          RectangleF meter=rctmp;
          // The meter shows progress toward the objective and stays full once it is reached:
          // purity 0.45 against an objective of 0.9 fills half the width.
          if(model.redPurity < model.objRedPurity)
          {
            meter.Width=meter.Width*(model.redPurity/model.objRedPurity);
          }

          // The bar is one font size high, along the bottom of the rectangle.
          meter.Y=meter.Bottom-font.SizeInPoints;
          meter.Height=font.SizeInPoints;

          g.FillRectangle(brush,meter);

          brush=new SolidBrush(Module1.getCompColor(CompCode.Red));

          g.DrawString("Red:",font,brush,rctmp);
          g.DrawString(model.objRedPurity*100+"%",font,brush,rctmp,format);
        }

        if(model.objYelPurity > 0)
        {
          brush=new SolidBrush(Module1.getCompTextColor(CompCode.Yellow));

          rctmp=Module1.virtToReal(objYelRect,screensize);

          RectangleF meter=rctmp;
          if(model.yelPurity < model.objYelPurity)
          {
            meter.Width=meter.Width*(model.yelPurity/model.objYelPurity);
          }

          meter.Y=meter.Bottom-font.SizeInPoints;
          meter.Height=font.SizeInPoints;

          g.FillRectangle(brush,meter);

          brush=new SolidBrush(Module1.getCompColor(CompCode.Yellow));

          g.DrawString("Yellow:",font,brush,Module1.virtToReal(objYelRect,screensize));
          g.DrawString(model.objYelPurity*100+"%",font,brush,Module1.virtToReal(objYelRect,screensize),format);
        }

        if(model.objBluePurity > 0)
        {
          brush=new SolidBrush(Module1.getCompTextColor(CompCode.Blue));

          rctmp=Module1.virtToReal(objBlueRect,screensize);

          RectangleF meter=rctmp;
          if(model.bluePurity < model.objBluePurity)
          {
            meter.Width=meter.Width*(model.bluePurity/model.objBluePurity);
          }

          meter.Y=meter.Bottom-font.SizeInPoints;
          meter.Height=font.SizeInPoints;

          g.FillRectangle(brush,meter);

          brush=new SolidBrush(Module1.getCompColor(CompCode.Blue));

          g.DrawString("Blue:",font,brush,Module1.virtToReal(objBlueRect,screensize));
          g.DrawString(model.objBluePurity*100+"%",font,brush,Module1.virtToReal(objBlueRect,screensize),format);
        }

    }
    else
    {
      // The hiscore, with its level in parentheses, shows only once it is above 0.
      if(model.hiscore > 0)
      {
        rctmp=Module1.virtToReal(scoreRect,screensize);
        g.DrawString
        (
        "HISCORE\n"+model.hiscore+"("+Module1.getLevelString(model.hilevel)+")",
         font,
         Brushes.Purple,
         rctmp 
        );
      }
    }

    if(strArr.Length>0)
    {
    // When displayn is past the end of the list, it resets to 0, the model moves to its next mode,
    // and the return skips copying this frame to the screen.
    if(model.displayn >= strArr.Length)
    {
      model.displayn=0;
      model.updateGameMode();
      return;
    }

    if(strArr[model.displayn].ToLower().Contains("right") && xbox360leftrightOk==true)
    {
        rctmp=Module1.virtToReal(xbox360rect,screensize);
        // The hint picture keeps its aspect ratio: a 100-pixel-wide rectangle and a 200×100 image
        // give a height of 50.
        rctmp.Height=rctmp.Width / xbox360leftright.Width * xbox360leftright.Height;
        g.DrawImage(xbox360leftright,rctmp);
    }
    else if(strArr[model.displayn].ToLower().Contains("start") && xbox360startOk==true)
    {
        rctmp=Module1.virtToReal(xbox360rect,screensize);
        rctmp.Height=rctmp.Width / xbox360start.Width * xbox360start.Height;
        g.DrawImage(xbox360start,rctmp);
    }

    // Messages blink only in modes that set flashtextSel, in step with flashon.
    if(flashtextSel==true && flashon==true)
    {
      flashtext=true;
    }
    else
    {
      flashtext=false;
    }

    rctmp=Module1.virtToReal(textRect,screensize);
    DrawString(strArr[model.displayn],font,rctmp,flashtext);
    }

    }
    finally
    {
     // The format and font are disposed in finally, including on the early return above.
     format.Dispose();
     font.Dispose();
    }

    maing.DrawImage(bitmap,0,0);
}

/// <summary>
/// Each sound plays only if its file loaded; other values do nothing.
/// </summary>
public override void playSound(Sounds sound)
{
	switch (sound) {
		case Sounds.LiqMove:
			if(liqmoveSoundOk==true) {
				liqmoveSound.Play();
			}

			break;
		case Sounds.LiqOverflow:
			if(liqoverflowSoundOk==true) {
			  liqoverflowSound.Play();
			}

			break;
		case Sounds.Start:
			if(startSoundOk==true) {
			  startSound.Play();
			}

			break;
		case Sounds.GameOver:
			if(gameoverSoundOk==true) {
			  gameoverSound.Play();
			}

			break;
	}

}
 
public void resize()
{
 int sizex=mainForm.mainPic.Width;
 int sizey=mainForm.mainPic.Height;

 // At least 2 pixels each way, so the bitmap never has a zero size and screensize stays at least
 // 1.
 if(sizex < 2)
 {
   sizex=2;
 }

 if(sizey < 2)
 {
   sizey=2;
 }

 // The old graphics and bitmap are disposed before the new ones replace them.
 maing?.Dispose();
 g?.Dispose();
 bitmap?.Dispose();
 maing=mainForm.mainPic.CreateGraphics();
 bitmap=new Bitmap(sizex,sizey);
 g=Graphics.FromImage(bitmap);

 g.SmoothingMode = SmoothingMode.AntiAlias;
 g.InterpolationMode = InterpolationMode.High;

 // Sizes become the last pixel index: a 640×480 picture gives 639×479.
 screensize.X=sizex-1;
 screensize.Y=sizey-1;

}

 //UI resources
 Bitmap xbox360leftright;
 Bitmap xbox360start;
 bool xbox360leftrightOk;
 bool xbox360startOk;
 RectangleF xbox360rect;

 //Sound resources
 System.Media.SoundPlayer liqmoveSound;
 bool liqmoveSoundOk;
 System.Media.SoundPlayer liqoverflowSound;
 bool liqoverflowSoundOk;
 System.Media.SoundPlayer startSound;
 bool startSoundOk;
 System.Media.SoundPlayer gameoverSound;
 bool gameoverSoundOk;

 /// <summary>
 /// Toggled by flashTimer_Tick and read by update on every frame.
 /// </summary>
 bool flashon;
}

using System;
namespace MelleVex.Data
{
  /// <summary>
  /// A colour class for describing a RGB value
  /// </summary>
  public class RGB : BindableObject, ICloneable, IEquatable<RGB>
  {
    #region Properties

    /// <summary>
    /// Each channel is held in 0.0–1.0, and the setters clamp anything outside that.
    /// </summary>
    private float _Red;
    public float Red
    {
      get { return _Red; }
      set
      {
        // Clamped before the equality check, so setting 1.5 on a channel already at 1.0 raises no
        // change event.
        value = _ValidateValue(value);
        if (value == _Red) return;
        float old = _Red;
        _Red = value;
        RaisePropertyChanged("Red", old, _Red);
      }
    }

    private float _Green;
    public float Green
    {
      get { return _Green; }
      set
      {
        value = _ValidateValue(value);
        if (value == _Green) return;
        float old = _Green;
        _Green = value;
        RaisePropertyChanged("Green", old, _Green);
      }
    }

    private float _Blue;
    public float Blue
    {
      get { return _Blue; }
      set
      {
        value = _ValidateValue(value);
        if (value == _Blue) return;
        float old = _Blue;
        _Blue = value;
        RaisePropertyChanged("Blue", old, _Blue);
      }
    }

    /// <summary>
    /// Clamps to 0.0–1.0: e.g. 1.4 becomes 1.0, -0.2 becomes 0, and 0.5 stays 0.5.
    /// </summary>
    private float _ValidateValue(float value)
    {
      if (value * 255 < 0)
        value = 0;
      else if (value * 255 > 255)
        value = 1.0f;
      return value;
    }
    #endregion

    #region Constructors

    /// <summary>
    /// Accepts anything System.Drawing.ColorConverter parses, such as a colour name or "#FF8000",
    /// which gives (1.0, about 0.502, 0.0). Alpha is dropped, and a null or unparsable string
    /// yields black rather than an exception.
    /// </summary>
    public RGB(string value)
    {
      try
      {
        System.Drawing.Color c = (System.Drawing.Color)
          new System.Drawing.ColorConverter().ConvertFromString(value);
        Red = c.R / 255f;
        Green = c.G / 255f;
        Blue = c.B / 255f;
      }
      catch
      {
        Red = 0;
        Green = 0;
        Blue = 0;
      }
      return;
    }

    /// <summary>
    /// Constructor which takes in a red, green and blue value all
    /// of which need to be between 0.0 - 1.0
    /// </summary>
    public RGB(float red, float green, float blue)
    {
      Red = red;
      Green = green;
      Blue = blue;
    } 
    #endregion

    /// <summary>
    /// Produces lower-case hex with a leading '#'. Channels are truncated, not rounded: (1.0, 0.5,
    /// 0.0) gives 255, 127, 0 and so "#ff7f00".
    /// </summary>
    public override string ToString()
    {
      System.Drawing.Color color = System.Drawing.Color.FromArgb(
        (int)(_Red * 255), (int)(_Green * 255), (int)(_Blue * 255));
      return string.Format("#{0:x2}{1:x2}{2:x2}", color.R, color.G, color.B);
    }

    #region ICloneable
    /// <summary>
    /// Creates a new object that is a copy of this RGB value.
    /// </summary>
    public object Clone()
    {
      // Copies the channel values only; the new instance has no handlers attached.
      return new RGB(_Red, _Green, _Blue);
    }
    #endregion

    #region ITween

    /// <summary>
    /// Property to indicate if this value is currently being tweened.
    /// </summary>
    public bool IsTweening { get; private set; }

    /// <summary>
    /// Moves this colour from its original value towards the destination value
    /// of the instruction, based on the time elapsed since the instruction started.
    /// </summary>
    public bool Tween(TweenInstruction instruction)
    {
      // Both ends of the tween must be RGB, since as yields null for any other type.
      RGB rgbDest = instruction.DestinationValue as RGB;
      RGB rgbOrig = instruction.OriginalValue as RGB;

      // Elapsed time since the instruction began, not since the last call. Each step recomputes
      // from rgbOrig, so late or skipped frames do not add up error.
      TimeSpan timeSpent = HighResClock.Now - instruction.StartTime;

      if (!Util.IsTweenComplete(this, rgbDest, rgbOrig))
      {
        // Stays true until a call finds the tween already complete on entry. The call that reaches
        // the destination returns true but leaves it set.
        IsTweening = true;

        float perMsRed = Util.CalcPerMsTween(rgbOrig.Red, rgbDest.Red, _Red, instruction.TotalTime);
        if (rgbOrig.Red < rgbDest.Red)
        {
          Red = (float)(rgbOrig.Red + (timeSpent.TotalMilliseconds * perMsRed));
        }
        else
        {
          Red = (float)(rgbOrig.Red - (timeSpent.TotalMilliseconds * perMsRed));
        }

        //Checks if its near enough its final value to make its destination value
        if ((rgbOrig.Red < rgbDest.Red && Red > rgbDest.Red) ||
            (rgbOrig.Red > rgbDest.Red && Red < rgbDest.Red))
        {
          // E.g. Red going from 0.2 towards 0.6: a computed 0.63 snaps to 0.6, so the channel
          // never passes its destination.
          Red = rgbDest.Red;
        }

        float perMsGreen = Util.CalcPerMsTween(rgbOrig.Green, rgbDest.Green, _Green, instruction.TotalTime);
        if (rgbOrig.Green < rgbDest.Green)
        {
          Green = (float)(rgbOrig.Green + (timeSpent.TotalMilliseconds * perMsGreen));
        }
        else
        {
          Green = (float)(rgbOrig.Green - (timeSpent.TotalMilliseconds * perMsGreen));
        }
        if ((rgbOrig.Green < rgbDest.Green && Green > rgbDest.Green) ||
            (rgbOrig.Green > rgbDest.Green && Green < rgbDest.Green))
        {
          Green = rgbDest.Green;
        }

        float perMsBlue = Util.CalcPerMsTween(rgbOrig.Blue, rgbDest.Blue, _Blue, instruction.TotalTime);
        if (rgbOrig.Blue < rgbDest.Blue)
        {
          Blue = (float)(rgbOrig.Blue + (timeSpent.TotalMilliseconds * perMsBlue));
        }
        else
        {
          Blue = (float)(rgbOrig.Blue - (timeSpent.TotalMilliseconds * perMsBlue));
        }
        if ((rgbOrig.Blue < rgbDest.Blue && Blue > rgbDest.Blue) ||
          (rgbOrig.Blue > rgbDest.Blue && Blue < rgbDest.Blue))
        {
          Blue = rgbDest.Blue;
        }

        //Check if its completed its tween to return if so
        return Util.IsTweenComplete(this, rgbDest, rgbOrig);
      }

      // Reached only when Util.IsTweenComplete reports done on entry; true means there is nothing
      // left to tween.
      IsTweening = false;

      return true;
    }
    #endregion

    #region Equality
    public bool Equals(RGB other)
    {
      if (ReferenceEquals(other, null))
        return false;
      // Exact float comparison, so colours built from different sources can differ in the last
      // bits, e.g. 128/255f versus 0.502f.
      return other.Red == this.Red && other.Green == this.Green && other.Blue == this.Blue;
    }

    public override bool Equals(object obj)
    {
      // null and other types give false.
      if (obj is RGB)
      {
        return this.Equals((RGB)obj);
      }
      else
      {
        return false;
      }
    }
    #endregion
  }
}

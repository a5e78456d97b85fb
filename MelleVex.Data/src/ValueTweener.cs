/*
 * Moves a float, a Vector3 or an RGB color linearly from a tween's original value toward its
 * destination according to the time elapsed since StartTime. Each overload checks
 * Util.IsTweenComplete first, then for every component multiplies a per-millisecond rate from
 * Util.CalcPerMsTween by the elapsed milliseconds, adds it to or subtracts it from the original
 * value, and clamps any overshoot to the destination. The caller passes in the latest value on
 * each call; nothing here sets IsComplete.
 */
using System;
using SlimDX;

namespace MelleVex.Data
{
    public static class ValueTweener
    {
        public static float Tween(float value, TweenInstruction instruction)
        {
            // Plain casts unbox, so OriginalValue and DestinationValue must hold boxed floats or
            // an InvalidCastException is thrown.
            float dest = (float)instruction.DestinationValue;
            float orig = (float)instruction.OriginalValue;
            TimeSpan ts = HighResClock.Now - instruction.StartTime;

            if (!Util.IsTweenComplete(value, dest, orig))
            {
                float slope = Util.CalcPerMsTween(orig, dest, value, instruction.TotalTime);
                // Direction here follows the current value against the destination. For orig 0,
                // dest 10 and a rate of 0.01, 500 ms elapsed gives 5; 1200 ms gives 12, which the
                // next check clamps to 10.
                if (value < dest) value = orig + Convert.ToSingle((ts.TotalMilliseconds * slope));
                else value = orig - Convert.ToSingle((ts.TotalMilliseconds * slope));

                if (orig < dest && value > dest || orig > dest && value < dest)
                    value = dest;
            }

            return value;
        }

        public static Vector3 Tween(Vector3 value, TweenInstruction instruction)
        {
            // Vector3 is a struct, so value is a copy and the caller receives the result only
            // through the return value.
            Vector3 dest = (Vector3)instruction.DestinationValue;
            Vector3 orig = (Vector3)instruction.OriginalValue;
            TimeSpan ts = HighResClock.Now - instruction.StartTime;

            if (!Util.IsTweenComplete(value, dest, orig))
            {
                // Each axis gets its own rate and direction, chosen by orig against dest, and all
                // three use the same elapsed time.
                float slope = Util.CalcPerMsTween(orig.X, dest.X, value.X, instruction.TotalTime);
                if (orig.X < dest.X) value.X = orig.X + Convert.ToSingle((ts.TotalMilliseconds * slope));
                else value.X = orig.X - Convert.ToSingle((ts.TotalMilliseconds * slope));

                if (orig.X < dest.X && value.X > dest.X || orig.X > dest.X && value.X < dest.X)
                    value.X = dest.X;

                slope = Util.CalcPerMsTween(orig.Y, dest.Y, value.Y, instruction.TotalTime);
                if (orig.Y < dest.Y) value.Y = orig.Y + Convert.ToSingle((ts.TotalMilliseconds * slope));
                else value.Y = orig.Y - Convert.ToSingle((ts.TotalMilliseconds * slope));

                if (orig.Y < dest.Y && value.Y > dest.Y || orig.Y > dest.Y && value.Y < dest.Y)
                    value.Y = dest.Y;

                slope = Util.CalcPerMsTween(orig.Z, dest.Z, value.Z, instruction.TotalTime);
                if (orig.Z < dest.Z) value.Z = orig.Z + Convert.ToSingle((ts.TotalMilliseconds * slope));
                else value.Z = orig.Z - Convert.ToSingle((ts.TotalMilliseconds * slope));

                if (orig.Z < dest.Z && value.Z > dest.Z || orig.Z > dest.Z && value.Z < dest.Z)
                    value.Z = dest.Z;
            }

            return value;
        }

        public static RGB Tween(RGB value, TweenInstruction instruction)
        {
            // RGB is read with as, so it is a reference type: the channels written below change
            // the caller's value object in place as well as being returned.
            RGB dest = instruction.DestinationValue as RGB;
            RGB orig = instruction.OriginalValue as RGB;
            TimeSpan ts = HighResClock.Now - instruction.StartTime;

            if (!Util.IsTweenComplete(value, dest, orig))
            {
                float slope = Util.CalcPerMsTween(orig.Red, dest.Red, value.Red, instruction.TotalTime);
                if (orig.Red < dest.Red) value.Red = orig.Red + Convert.ToSingle((ts.TotalMilliseconds * slope));
                else value.Red = orig.Red - Convert.ToSingle((ts.TotalMilliseconds * slope));

                if (orig.Red < dest.Red && value.Red > dest.Red || orig.Red > dest.Red && value.Red < dest.Red)
                    value.Red = dest.Red;

                slope = Util.CalcPerMsTween(orig.Green, dest.Green, value.Green, instruction.TotalTime);
                if (orig.Green < dest.Green) value.Green = orig.Green + Convert.ToSingle((ts.TotalMilliseconds * slope));
                else value.Green = orig.Green - Convert.ToSingle((ts.TotalMilliseconds * slope));

                if (orig.Green < dest.Green && value.Green > dest.Green || orig.Green > dest.Green && value.Green < dest.Green)
                    value.Green = dest.Green;

                slope = Util.CalcPerMsTween(orig.Blue, dest.Blue, value.Blue, instruction.TotalTime);
                if (orig.Blue < dest.Blue) value.Blue = orig.Blue + Convert.ToSingle((ts.TotalMilliseconds * slope));
                else value.Blue = orig.Blue - Convert.ToSingle((ts.TotalMilliseconds * slope));

                if (orig.Blue < dest.Blue && value.Blue > dest.Blue || orig.Blue > dest.Blue && value.Blue < dest.Blue)
                    value.Blue = dest.Blue;
            }

            return value;
        }
    }
}

// Stand-in for Unity's AnimationCurve (UnityEngine): the curve a tween follows. Between its keys the value goes
// linearly; before the first and after the last key it stays at their value.
namespace UnityEngine
{
    public class AnimationCurve
    {
        float[] times;
        float[] values;

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            return new AnimationCurve { times = new[] { timeStart, timeEnd }, values = new[] { valueStart, valueEnd } };
        }

        public float Evaluate(float time)
        {
            if (time <= times[0]) return values[0];
            for (int i = 1; i < times.Length; i++)
                if (time <= times[i])
                    return values[i - 1] + (values[i] - values[i - 1]) * (time - times[i - 1]) / (times[i] - times[i - 1]);
            return values[values.Length - 1];
        }
    }
}

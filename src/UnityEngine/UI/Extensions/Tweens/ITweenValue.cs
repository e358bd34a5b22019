/*
 * Internal contract for a tween target that reports duration and time-scale handling, takes
 * progress through TweenValue, answers ValidTarget and is told Finished.
 */
namespace UnityEngine.UI.Extensions.Tweens
{
    internal interface ITweenValue
    {
        void TweenValue(float floatPercentage);

        bool ignoreTimeScale { get; }
        float duration { get; }

        bool ValidTarget();
        void Finished();
    }
}

namespace UnityEngine.UI.Extensions.Tweens
{
    /// <summary>
    /// A value TweenRunner drives from 0 to 1 over duration.
    /// </summary>
    internal interface ITweenValue
    {
        void TweenValue(float floatPercentage);
        bool ignoreTimeScale { get; }
        float duration { get; }
        bool ValidTarget();
        void Finished();
    }
}

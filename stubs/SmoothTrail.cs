// Stand-in for the trail renderer asset: an empty component, a trail draws nothing here.
namespace PigeonCoopToolkit.Effects.Trails
{
    public class SmoothTrail : UnityEngine.MonoBehaviour { }
}

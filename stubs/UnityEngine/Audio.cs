// Stand-in for UnityEngine.Audio (Unity's audio mixer): a snapshot transition is printed, nothing is mixed.
namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
    }

    public class AudioMixerSnapshot : Object
    {
        public void TransitionTo(float timeToReach) => Engine.Show(this, "transition");
    }
}

// Stand-in for spine-unity's Spine.Unity.SkeletonRenderer and SkeletonAnimation (the Spine runtime is not here; see README).
using UnityEngine;

namespace Spine.Unity
{
    // Draws nothing; like the real one it needs a renderer on its object (sorting order is set on it).
    public class SkeletonRenderer : MonoBehaviour
    {
        public virtual void Awake()
        {
            if (GetComponent<Renderer>() == null) gameObject.AddComponent<MeshRenderer>();
            Initialize(false);
        }

        public virtual void Initialize(bool overwrite) { }
    }

    public class SkeletonAnimation : SkeletonRenderer
    {
        [SerializeField] protected string _animationName;
        public bool loop;
        [System.NonSerialized] private Spine.AnimationState _state;

        // Each component makes its own state on first use (a copied object does not share it).
        public Spine.AnimationState state
        {
            get { return _state ?? (_state = new Spine.AnimationState()); }
        }

        public string AnimationName
        {
            get { TrackEntry entry = state.GetCurrent(0); return entry == null ? null : entry.Animation.Name; }
            set
            {
                _animationName = value;
                if (string.IsNullOrEmpty(value)) state.ClearTrack(0);
                else state.SetAnimation(0, value, loop);
            }
        }

        // A new state when the object wakes, starting the animation named in the layout.
        public override void Initialize(bool overwrite)
        {
            _state = new Spine.AnimationState();
            if (!string.IsNullOrEmpty(_animationName)) state.SetAnimation(0, _animationName, loop);
        }
    }
}

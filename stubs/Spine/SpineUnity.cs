// Stand-in for the Spine runtime for Unity (Spine.Unity): skeleton assets and components as plain holders, no rendering.
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonDataAsset : ScriptableObject
    {
        public AtlasAsset[] atlasAssets;
        private SkeletonData _skeletonData;

        public SkeletonData GetSkeletonData(bool quiet)
        {
            if (_skeletonData == null)
            {
                _skeletonData = new SkeletonData { Name = name };
            }
            return _skeletonData;
        }
    }

    public class AtlasAsset : ScriptableObject
    {
        private Atlas _atlas;

        public Atlas GetAtlas()
        {
            return _atlas ?? (_atlas = new Atlas());
        }

        public void Reset()
        {
            _atlas = null;
        }
    }

    public class SkeletonAnimator : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;
        public Skeleton skeleton;

        public void Initialize(bool overwrite)
        {
            if ((overwrite || skeleton == null) && skeletonDataAsset != null)
            {
                skeleton = new Skeleton(skeletonDataAsset.GetSkeletonData(false));
            }
        }
    }

    public class SkeletonUtility : MonoBehaviour
    {
        /// <summary>
        /// The child object named after the bone, else the skeleton's own transform.
        /// </summary>
        public Transform GetBoneTransform(string boneName)
        {
            Transform bone = transform.Find(boneName);
            return bone != null ? bone : transform;
        }
    }
}

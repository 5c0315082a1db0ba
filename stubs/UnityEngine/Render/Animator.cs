// Stand-in for the Unity engine: Animator (parameters, played state, IK goals and hints) and its controllers.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Only the hand goals exist here, while Unity's AvatarIKGoal also has LeftFoot and RightFoot,
    /// as AvatarIKHint has the knees.
    /// </summary>
    public enum AvatarIKGoal
    {
        LeftHand = 2,
        RightHand = 3
    }

    public enum AvatarIKHint
    {
        LeftElbow = 2,
        RightElbow = 3
    }

    public class RuntimeAnimatorController : Object
    {
    }

    public class AnimatorOverrideController : RuntimeAnimatorController
    {
    }

    public class Animator : Behaviour
    {
        private Dictionary<string, bool> bools = new Dictionary<string, bool>();
        private Dictionary<string, float> floats = new Dictionary<string, float>();
        internal Dictionary<AvatarIKGoal, Vector3> ikPositions = new Dictionary<AvatarIKGoal, Vector3>();
        private Dictionary<AvatarIKGoal, Quaternion> ikRotations = new Dictionary<AvatarIKGoal, Quaternion>();
        internal Dictionary<AvatarIKGoal, float> ikPositionWeights = new Dictionary<AvatarIKGoal, float>();
        private Dictionary<AvatarIKGoal, float> ikRotationWeights = new Dictionary<AvatarIKGoal, float>();
        private Dictionary<AvatarIKHint, Vector3> hintPositions = new Dictionary<AvatarIKHint, Vector3>();
        private Dictionary<AvatarIKHint, float> hintWeights = new Dictionary<AvatarIKHint, float>();
        internal string stateName;
        internal int stateLayer;
        internal float stateNormalizedTime;

        public RuntimeAnimatorController runtimeAnimatorController;
        public float playbackTime;

        public void SetBool(string name, bool value)
        {
            bools[name] = value;
        }

        public bool GetBool(string name)
        {
            return bools.TryGetValue(name, out bool value) && value;
        }

        public void SetFloat(string name, float value)
        {
            floats[name] = value;
        }

        /// <summary>
        /// Only records the request; no state is evaluated or advanced, unlike Unity, which starts
        /// playing the named state.
        /// </summary>
        public void Play(string stateName, int layer = -1, float normalizedTime = 0f)
        {
            this.stateName = stateName;
            stateLayer = layer;
            stateNormalizedTime = normalizedTime;
        }

        public void SetIKPosition(AvatarIKGoal goal, Vector3 goalPosition)
        {
            ikPositions[goal] = goalPosition;
        }

        public void SetIKRotation(AvatarIKGoal goal, Quaternion goalRotation)
        {
            ikRotations[goal] = goalRotation;
        }

        public void SetIKPositionWeight(AvatarIKGoal goal, float value)
        {
            ikPositionWeights[goal] = value;
        }

        public void SetIKRotationWeight(AvatarIKGoal goal, float value)
        {
            ikRotationWeights[goal] = value;
        }

        public void SetIKHintPosition(AvatarIKHint hint, Vector3 hintPosition)
        {
            hintPositions[hint] = hintPosition;
        }

        public void SetIKHintPositionWeight(AvatarIKHint hint, float value)
        {
            hintWeights[hint] = value;
        }
    }
}

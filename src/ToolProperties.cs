/*
 * Asset bundling a voxel tool's settings: cooldown, reach, usage time, stencil shape and size,
 * animation and sounds. VoxelTool builds _stencil from shape, stencilLength and stencilWidth into
 * this shared asset, so every tool using it shares that object.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

[System.Serializable]
[CreateAssetMenu(fileName = "ToolProperties", menuName = "VoxelEngine/ToolProperties", order = 1)]
public class ToolProperties : ScriptableObject
{
    public float coolDownTime;
    public VoxelMaterialLibrary voxelMaterialLibrary;
    [HideInInspector] public Stencil _stencil;
    public bool removeMatter = true;
    public float maxUsageDuration = 0.8f;
    public bool continuousUsage = true;
    public float reach = 5f;
    [HideInInspector] public List<float> materialBonus = new List<float>();
    public Stencil.shape shape = Stencil.shape.Rectangle;
    public int stencilLength = 3;
    public int stencilWidth = 3;
    public float YoffsetAddition;
    public float diggingAnimationSpeed = 1f;
    public AnimatorOverrideController toolAnimation;
    [FormerlySerializedAs("animationStartDelay")] public float drawingStartDelay;
    public ToolSounds toolSounds;
    /// <summary>
    /// Bounds in seconds for the random pause between tool sounds.
    /// </summary>
    public float minSoundWaiting = 0.4f;
    public float maxSoundWaiting = 0.6f;
}

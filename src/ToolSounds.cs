/*
 * Asset holding hard and soft clip lists plus a list of flags, created from the
 * VoxelEngine/ToolSounds menu.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName ="ToolSounds", menuName ="VoxelEngine/ToolSounds", order = 1)]
public class ToolSounds : ScriptableObject
{
    public List<AudioClip> HardSounds = new List<AudioClip>();
    public List<AudioClip> SoftSounds = new List<AudioClip>();
    public List<bool> softnessLookup = new List<bool>();

}

/*
 * Stores one voxel's density as a byte clamped to 0 through MarchingCubes.maxValue, together with
 * a material index; every write, including the constructor's, goes through setValue.
 */
using UnityEngine;

[System.Serializable]
public class VoxelValue
{
    [SerializeField] private byte value;
    public byte material;

    public VoxelValue(byte material, int startValue = 0) {
        this.material = material;
        setValue(startValue);
    }

    public byte getValue() {
        return value;
    }

    public void setValue(int value) {
        // For example, -5 is stored as 0 and 300 as maxValue.
        this.value = (byte)Mathf.Clamp(value, 0, MarchingCubes.maxValue);
    }
}

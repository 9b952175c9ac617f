/*
 * Defines four grid directions and maps each to its opposite, unit offset, world vector and facing
 * rotation. The lookup arrays are indexed by enum value, so their order must match Forward, Left,
 * Back, Right. Extension methods read those arrays and step a direction around the cycle.
 */
using System;
using UnityEngine;

public enum NodeDirection
{
    Forward, Left, Back, Right
}

public static class NodeDirections
{
    public const int Count = 4;

    /// <summary>
    /// Each entry is the direction two steps further on, i.e. (index + 2) % 4.
    /// </summary>
    public static NodeDirection [] opposites = {
        NodeDirection.Back, NodeDirection.Right, NodeDirection.Forward, NodeDirection.Left
    };

    /// <summary>
    /// Forward is +z, Left −x, Back −z and Right +x; vectors3 holds the same offsets as floats.
    /// </summary>
    public static IntVector3 [] vectors = {
        new IntVector3(0, 0, 1), new IntVector3(-1, 0, 0),
        new IntVector3(0, 0, -1), new IntVector3(1, 0, 0)
    };

    public static Vector3[] vectors3 =
    {
            new Vector3(0, 0, 1), new Vector3(-1, 0, 0),
            new Vector3(0, 0, -1), new Vector3(1, 0, 0)
        };

    /// <summary>
    /// Yaw for each direction about y: Left is 270° and Right 90°.
    /// </summary>
    private static Quaternion [] rotations = {
        Quaternion.identity, Quaternion.Euler(0f, 270f, 0f), Quaternion.Euler(0f, 180f, 0f), Quaternion.Euler(0f, 90f, 0f)
    };

    public static NodeDirection RandomValue
    {
        get
        {
            // The integer overload of Random.Range excludes the upper bound, giving 0–3.
            return (NodeDirection)UnityEngine.Random.Range(0, 4);
        }

    }
     
    public static NodeDirection GetOpposite(this NodeDirection direction)
    {
        return opposites[(int)direction];
    }

    public static IntVector3 ToIntVector3(this NodeDirection direction)
    {
        return vectors[(int)direction];
    }

    public static Vector3 ToVector3(this NodeDirection direction)
    {
        return vectors3[(int)direction];
    }

    public static Quaternion ToRotation(this NodeDirection direction)
    {
        return rotations[(int)direction];
    }

    public static NodeDirection GetNextClockwise(this NodeDirection direction)
    {
        return (NodeDirection)(((int)direction + 1) % 4);
    }    

    public static NodeDirection GetNextCounterClockwise(this NodeDirection direction)
    {
        // In C# the remainder keeps the dividend's sign, so Forward (0) gives −1 % 4 = −1 and is
        // wrapped to Right by hand; other values subtract one, e.g. Back (2) becomes Left (1).
        if (((int)direction - 1) % 4 < 0)
        {
            return NodeDirection.Right;
        } else
        {
            return (NodeDirection)(((int)direction - 1) % 4);
        }
    }

}

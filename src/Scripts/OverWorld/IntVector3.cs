/*
 * Serializable integer 3D vector with component-wise addition and equality.
 */
using UnityEngine;

[System.Serializable()]
public struct IntVector3
{
    public int x;
    public int y;
    public int z;
    public IntVector3(int x, int y, int z)
    {
        this.x = x;
        this.y = y;
        this.z = z;
    }

    //sobrecarga de operadores
    public static IntVector3 operator +(IntVector3 a, IntVector3 b)
    {
        // a is a copy, so the caller's value is unchanged; (1,2,3)+(4,5,6) gives (5,7,9).
        a.x = a.x + b.x;
        a.y = a.y + b.y;
        a.z = a.z + b.z;

        return a;
    }

    public static bool operator ==(IntVector3 a, IntVector3 b) {
        if (a.x == b.x && a.y == b.y && a.z == b.z)
            return true; else return false;
    }

    public static bool operator !=(IntVector3 a, IntVector3 b)
    {
        // True when any component differs.
        if (a.x != b.x || a.y != b.y || a.z != b.z)
            return true; else return false;
    }
}

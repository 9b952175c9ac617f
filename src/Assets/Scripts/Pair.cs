/*
 * Serializable generic holder for two values, exposed as First and Second.
 */
using UnityEngine;
[System.Serializable]
public class Pair<T, U>
{
    public T First { get; set; }
    public U Second { get; set; }

    public Pair()
    {
    }

    public Pair(T first, U second)
    {
        this.First = first;
        this.Second = second;
    }
};

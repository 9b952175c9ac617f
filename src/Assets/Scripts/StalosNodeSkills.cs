using UnityEngine;

/// <summary>
/// Carries no behaviour; Start is empty.
/// </summary>
public class StalosNodeSkills : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
    }
}

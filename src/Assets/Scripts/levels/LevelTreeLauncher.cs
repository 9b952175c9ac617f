/// <summary>
/// An ActivableObject whose Activate override does nothing when called.
/// </summary>
public class LevelTreeLauncher : ActivableObject
{
    public override void Activate()
    {
    }

}

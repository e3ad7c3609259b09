/// <summary>
/// What a barrel does when Barrel bursts it on its last hit.
/// </summary>
public interface IBarrel
{
    void Explode();
}

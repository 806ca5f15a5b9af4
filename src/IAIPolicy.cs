/// <summary>
/// Contract for components that are set up from a PVEAIPolicy.
/// </summary>
public interface IAIPolicy
{
    void InitAIPolicy(PVEAIPolicy policy);

}

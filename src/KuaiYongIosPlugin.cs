/// <summary>
/// Declares an empty plain class, with no members or behaviour.
/// </summary>
public class KuaiYongIosPlugin
{
}

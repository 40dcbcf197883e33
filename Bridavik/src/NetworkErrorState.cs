/// <summary>
/// None is 2, not 0, so an unset value reads NoNetwork.
/// </summary>
public enum NetworkErrorState
{
    NoNetwork,
    NoJson,
    None
}

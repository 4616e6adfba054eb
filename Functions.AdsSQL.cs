/// <summary>
/// Holds no members, so it adds nothing to callers.
/// </summary>
public static partial class Functions
{

}

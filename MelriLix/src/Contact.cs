/// <summary>
/// The dispatcher-side contact a call came from (RecentCallsType.FromTheDispatcher). Nothing in
/// the code sets or reads one yet, so it carries no data.
/// </summary>
public class Contact
{
}

/// <summary>
/// App windows numbered from Alarm = 1; PTT, the SourseConnect default, is 3.
/// </summary>
public enum TypeWindow
{
    Alarm = 1,
    AlertCall,
    PTT,
    None,
    Messages,
    Job,
    MessageChooseContacts,
    AllMessages,
    FilterMap,
    FiltertRadio
}

/// <summary>
/// Произведенная очистка истории сообщений.
/// ID - ID фрагмента
/// Date - дата выполнения
/// </summary>
public class TypeItemMessages
{
    /// <summary>
    /// ID is the fragment id, and Date is the time the clearing was done, stored as a string.
    /// </summary>
    public string ID;
    public string Date;
}

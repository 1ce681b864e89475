/// <summary>
/// Tags user-list rows: title values name a section, item values name a contact's kind.
/// </summary>
public enum MessageUserItemType
{
    AddGroup = 0,
    RadioTitle = 1,
    GroupTitle = 2,
    DispatcherTitle = 3,
    FavoriteTitle = 4,
    Button = 5,
    Tittle = 6,
    RadioItem = 7,
    GroupItem = 8,
    DispatcherItem = 9,
    Row = 10
}

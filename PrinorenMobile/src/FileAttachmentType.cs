/// <summary>
/// Attachment purposes, attachment = 1 and registration = 2; zero names no member.
/// </summary>
public enum FileAttachmentType
{
    attachment = 1,
    registration
}

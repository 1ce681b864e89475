/// <summary>
/// Transfer direction None, Upload or Download; None is the default value 0.
/// </summary>
public enum DataSessionType
{
    None,
    Upload,
    Download
}

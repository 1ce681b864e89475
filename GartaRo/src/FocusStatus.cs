/*
 * Camera focus modes that ICameraService can set, read and test for support.
 */
namespace GartaRo
{
    public enum FocusStatus
    {
        Auto, 
        AutoVideo, 
        AutoPhoto, 
        Macro, 
        Edof 
    }
}

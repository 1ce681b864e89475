/*
 * Camera flash modes: off, on or automatic.
 */
namespace GartaRo
{
    public enum FlashStatus
    {
        Off, 
        On, 
        Auto 
    }
}

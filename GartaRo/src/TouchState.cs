/*
 * Touch gesture states: none, drag, zoom and click.
 */
namespace GartaRo
{
	public enum TouchState
    {
		None, 
		Drag, 
		Zoom, 
		Click
    }
}

/*
 * Callback for a click reported by an integer position.
 */
namespace GartaRo
{
	public interface MyButtonClickListener
    {
		void OnClick(int position);
    }
}
